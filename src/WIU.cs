using System;
using System.Collections.Generic;
using System.Xml;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    /// <summary>
    /// Conical Gear Mesh Design: a mesh of a conical wheel and pinion, each with its meshed gear design.
    /// </summary>
    public abstract class WIU : CCU
    {
        protected BNU CCM;

        protected BNU FCM;

        protected WIU(DCU P) : base(P)
        {
        }

        protected WIU(JCU P, JCU TT, int GT, int DT) : base(P, TT, GT, DT)
        {
            WDL();
        }

        public new LNU QTGT => (LNU)base.QTGT;

        public override double WGL(JCU P) => (double)P.SYO / OTGT(P).SYO;

        /// <summary>
        /// Pitch line velocity at the mean point for a speed P of the mesh's first gear: |P| r_m, r_m
        /// that gear's mean pitch radius (its meshed gear's VJL), as QYU gives a cylindrical pair's.
        /// </summary>
        public override double SGL(double P) => System.Math.Abs(P) * (EIGT.RIV == ITGT ? EIGT : QIGT).VJL;

        /// <summary>
        /// Creates the meshed gear designs of the two gears.
        /// </summary>
        protected virtual void WDL()
        {
        }

        public override void WHV(XmlElement P, DCU TT)
        {
            base.WHV(P, TT);
            WDL();
        }

        public RNU GAGT => ((RNU)ITGT).NAGT ? (RNU)ITGT : (RNU)PTGT;

        public RNU DAGT => ((RNU)ITGT).NAGT ? (RNU)PTGT : (RNU)ITGT;

        public BNU EIGT => CCM;

        public BNU QIGT => FCM;

        public IReadOnlyList<BNU> SZRT => new[] { CCM, FCM };

        protected virtual void TML(HAL status)
        {
        }

        protected override void updateValidityMessage(HAL status, bool stopOnFirstError, bool stopOnFirstErrorOrWarning, bool isTemporaryStatus)
        {
            base.updateValidityMessage(status, stopOnFirstError, stopOnFirstErrorOrWarning, isTemporaryStatus);
            TML(status);
        }


        /// <summary>
        /// The roll of a gear that closes a separation measured along the flank normal at a radius,
        /// the tooth running at the spiral angle.
        /// </summary>
        public static double NTCT(double separation, double spiralAngle, double radius)
        {
            return separation / (radius * Math.Cos(spiralAngle));
        }

        /// <summary>
        /// The approach along the flank normal, at a radius of the gear, that a roll of the gear
        /// gives: the roll times the radius, projected through the spiral angle and the normal
        /// pressure angle of its drive flank.
        /// </summary>
        public double OTCT(double roll, RNU gear, double radius)
        {
            return roll * radius * NormalProjection(gear);
        }

        /// <summary>
        /// The torque on the gear of a load along the flank normal at a radius.
        /// </summary>
        public double LTCT(double load, RNU gear, double radius)
        {
            return load * radius * NormalProjection(gear);
        }

        private static double NormalProjection(RNU gear)
        {
            return Math.Cos(gear.KDL) * Math.Cos(gear.ZQCT(Gears.GearDesigns.Conical.ActiveConicalFlank.Drive));
        }

        /// <summary>
        /// Recommended edge radius D of the pinion's cutter: the largest for which the edges of
        /// both blades fit within the pinion's smallest normal topland (toe, mean or heel), a
        /// blade at pressure angle α taking D tan(45° − α / 2) of it. Not defined (NaN) for a mesh
        /// whose meshed gears have no toplands.
        /// </summary>
        public virtual double MaximumCutterEdgeRadius
        {
            get
            {
                if (!((EIGT?.RIV == GAGT ? EIGT : QIGT) is WVU pinion))
                {
                    return double.NaN;
                }
                double minimumTopland = Math.Min(pinion.KGFT, Math.Min(pinion.FVKT, pinion.FGFT));
                return minimumTopland / (Math.Tan(0.25 * Math.PI - 0.5 * GAGT.ZQCT(Gears.GearDesigns.Conical.ActiveConicalFlank.Drive))
                    + Math.Tan(0.25 * Math.PI - 0.5 * GAGT.ZQCT(Gears.GearDesigns.Conical.ActiveConicalFlank.Coast)));
            }
        }

        // Shaft angle Σ, a right angle unless the set gives another.
        public double DWET { get; set; } = Math.PI / 2.0;

        // Ratio u = z2 / z1, wheel teeth over pinion teeth.
        public double LBZ => (double)DAGT.SYO / GAGT.SYO;

        // Sine and cosine of the shaft angle DWET, as the pitch angle relations take them.
        public double ITCT => Math.Sin(DWET);

        public double PTCT => Math.Cos(DWET);

        /// <summary>
        /// The drawing of the mesh: both gears' teeth in the axial section (tip, toe, root and heel
        /// lines, from the pitch apex, or an offset pair's crossing point), the pinion turned through
        /// the shaft angle about it, so that a bevel pair's pitch cones touch along their pitch lines.
        /// </summary>
        public VYM EOV(params string[] P)
        {
            RNU wheel = DAGT.NAGT ? GAGT : DAGT;
            RNU pinion = wheel == DAGT ? GAGT : DAGT;
            double shaftAngle = DWET;
            Func<UZP, UZP> wheelSection = point => point;
            Func<UZP, UZP> pinionSection = point => new UZP(
                point.QOA * Math.Cos(shaftAngle) + point.ROA * Math.Sin(shaftAngle),
                point.QOA * Math.Sin(shaftAngle) - point.ROA * Math.Cos(shaftAngle));
            var drawing = new TBM();
            foreach (var (gear, section) in new[] { (wheel, wheelSection), (pinion, pinionSection) })
            {
                UZP[] corners = { section(gear.KJL), section(gear.CJL), section(gear.XJL), section(gear.FJL) };
                for (int i = 0; i < corners.Length; i++)
                {
                    drawing.EM(new NBM(corners[i], corners[(i + 1) % corners.Length]));
                }
            }
            return new VYM(drawing, true);
        }
        public virtual double LJL { get; set; }
        public virtual double MEL { get; set; }
        public virtual double TQL { get; set; }
        public virtual double HDL { get; set; }
        public virtual double GML { get; set; }
        public virtual double HML { get; set; }
        public virtual double BJL { get; set; }
        public virtual double YJL { get; set; }
        public virtual double XRL { get; set; }
        public virtual DoubleRange SJL { get; set; }
        public virtual bool UEL { get; set; }
        public virtual bool VHL { get; set; }
        public virtual Overridable<double> HQL { get; set; } = new Overridable<double>();

        /// <summary>
        /// Number of the mesh's members that are straddle mounted (0, 1 or 2), as the load
        /// distribution factor tables (ISO 10300-1, KN 3030) take the mounting.
        /// </summary>
        public int QBGT { get; set; }

        /// <summary>
        /// The calculated application (overload) factor of the mesh: its transmission's, from the
        /// working characteristics of the driving and driven machines (ISO 6336-1 Table A.1), or
        /// the value the user gives the transmission; the ISO 10300 and KN 3030 ratings (P false)
        /// and the Gleason method (P true) take the same.
        /// </summary>
        public virtual double MSKT(bool P) => QTGT.CDGT.TEB.VXTT.Value;
    }
}

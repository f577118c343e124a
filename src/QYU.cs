using System;
using System.Collections.Generic;
using CALLEMEX.Gears;
using CALLEMEX.MathUtility;
using CALLEMEX.Gears.GearDesigns.Cylindrical;
using CALLEMEX.Gears.Rating.Cylindrical;
using CALLEMEX.Utility.Translation;

namespace CALLEMEX
{
    /// <summary>
    /// Cylindrical Gear Mesh Design.
    /// </summary>
    public sealed class QYU : CCU
    {
        [ParameterDescription("gear name")]
        public static readonly TranslatableString1Parameter NLM = (TranslatableString1Parameter)"{0} is below the minimum value.";

        public QYU(DZU P, DZU TT, double GT, int DT, int UT) : base(P, TT, DT, UT)
        {
            HDUT = GT;
        }

        public QYU(PWU P) : base(P)
        {
        }

        public new PWU QTGT => (PWU)base.QTGT;

        public new DZU ITGT => (DZU)base.ITGT;

        public new DZU PTGT => (DZU)base.PTGT;

        public DZU OTGT(DZU P) => (DZU)base.OTGT(P);

        // The names of the first and second gear (or clone) of the mesh.
        public string YTGT => ITGT.CBRT(FTGT);

        public string BTGT => PTGT.CBRT(XTGT);

        public DZU OACT(DZU P) => (DZU)base.OTGT(P);

        public override double WGL(JCU P) => (double)P.SYO / base.OTGT(P).SYO;

        /// <summary>
        /// -1 for an internal pair, 1 for an external one.
        /// </summary>
        public int ZBV => ITGT.ZBV * PTGT.ZBV;

        public bool IsInternal => ZBV < 0;


        /// <summary>
        /// Operating pitch diameter of a gear of the mesh: the centre distance shared in the ratio
        /// of the tooth counts, an internal gear's count being negative.
        /// </summary>
        public double QAFT(DZU P) => Math.Abs(2.0 * HDUT * P.SYO / (ITGT.SYO + PTGT.SYO));


        /// <summary>
        /// Torque on the first gear of a load along the line of action: the load times its base
        /// radius.
        /// </summary>
        public double QFFT(double load) => load * 0.5 * ITGT.UYO;


        /// <summary>
        /// Transverse working pressure angle at a centre distance: cos(αwt) = |rb1 ± rb2| / a, the
        /// base radius of an internal gear counting negative.
        /// </summary>
        public double WCFT(double centreDistance) =>
            Math.Acos(Math.Min(1.0, Math.Abs(0.5 * (ITGT.ZBV * Math.Abs(ITGT.UYO) + PTGT.ZBV * Math.Abs(PTGT.UYO))) / centreDistance));

        /// <summary>
        /// Length of the line of action between the base circle tangent points at a centre
        /// distance: a sin(αwt); a gear's roll distance there is this less the mate's.
        /// </summary>
        public double BCFT(double centreDistance) => centreDistance * Math.Sin(WCFT(centreDistance));


        /// <summary>
        /// Normal module per unit centre distance for a helix angle, a normal pressure angle, a sum
        /// of profile shift coefficients and a signed sum of tooth counts (by default this mesh's):
        /// a / mn = Σz cos(αt) / (2 cos(β) cos(αwt)), with inv(αwt) = inv(αt) + 2 tan(αn) Σx / Σz.
        /// </summary>
        public double BXFT(double helixAngle, double normalPressureAngle, double profileShiftSum, double teethSum = double.NaN)
        {
            if (double.IsNaN(teethSum))
            {
                teethSum = ITGT.ZBV * Math.Abs(ITGT.SYO) + PTGT.ZBV * Math.Abs(PTGT.SYO);
            }
            double transversePressureAngle = Math.Atan(Math.Tan(normalPressureAngle) / Math.Cos(helixAngle));
            double involute = Math.Tan(transversePressureAngle) - transversePressureAngle + 2.0 * Math.Tan(normalPressureAngle) * profileShiftSum / teethSum;
            double workingPressureAngle = transversePressureAngle;
            for (int iteration = 0; iteration < 50; iteration++)
            {
                double error = Math.Tan(workingPressureAngle) - workingPressureAngle - involute;
                double slope = Math.Tan(workingPressureAngle) * Math.Tan(workingPressureAngle);
                if (slope <= 0.0)
                {
                    break;
                }
                double step = error / slope;
                workingPressureAngle -= step;
                if (Math.Abs(step) < 1e-14)
                {
                    break;
                }
            }
            double centreDistancePerModule = teethSum * Math.Cos(transversePressureAngle) / (2.0 * Math.Cos(helixAngle) * Math.Cos(workingPressureAngle));
            return 1.0 / Math.Abs(centreDistancePerModule);
        }


        /// <summary>
        /// Roll distances of a gear's active flank: from the start of active profile, where the
        /// mate's tip form circle meets it, to its own tip form circle.
        /// </summary>
        public DoubleRange SAFT(DZU P)
        {
            DZU mate = OTGT(P);
            double baseRadius = 0.5 * Math.Abs(P.UYO);
            double workingPressureAngle = Math.Acos(Math.Min(1.0, baseRadius / (0.5 * QAFT(P))));
            double pitchRoll = 0.5 * QAFT(P) * Math.Sin(workingPressureAngle);
            double matePitchRoll = 0.5 * QAFT(mate) * Math.Sin(workingPressureAngle);
            double tipRoll = RollDistance(P, P.LOV);
            double mateTipRoll = RollDistance(mate, mate.LOV);
            double startRoll = IsInternal ? pitchRoll - matePitchRoll + mateTipRoll : pitchRoll + matePitchRoll - mateTipRoll;
            return new DoubleRange(Math.Min(startRoll, tipRoll), Math.Max(startRoll, tipRoll));
        }

        /// <summary>
        /// Length of the involute of a gear's active flank (VDI 2736-2); the arc of an involute from
        /// the base circle to roll distance ξ is ξ² / (2 rb).
        /// </summary>
        public double RXFT(DZU P)
        {
            DoubleRange active = SAFT(P);
            return (active.Max * active.Max - active.Min * active.Min) / Math.Abs(P.UYO);
        }

        private static double RollDistance(DZU gear, double diameter)
        {
            return 0.5 * Math.Sqrt(Math.Max(0.0, diameter * diameter - gear.UYO * gear.UYO));
        }

        /// <summary>
        /// Fewest tooth pairs in contact at a contact ratio: its whole part.
        /// </summary>
        public int DXFT(double P) => (int)Math.Floor(P);

        /// <summary>
        /// Most tooth pairs in contact at a contact ratio: one more than the fewest.
        /// </summary>
        public int UXFT(double P) => DXFT(P) + 1;

        public double HDUT { get; set; }

        // Sets the centre distance.
        public void ICFT(double P) => HDUT = P;

        public double UBO { get; set; }
        public double JBO { get; set; }
        public bool AGY { get; set; }
        public double SHDT { get; set; }
        public double LNJT { get; set; }
        public double EDUT { get; set; }
        public double UDUT { get; set; }
        public double GDUT { get; set; }
        public double DDUT { get; set; }
        public double FYGT { get; set; }
        public double JDDT { get; set; }
        public double UVGT { get; set; }
        public double MFFT { get; set; }
        public double TDUT { get; set; }
        public double LXFT { get; set; }
        public double FXFT { get; set; }
        public double EFFT { get; set; }
        public double DFFT { get; set; }
        public double UFFT { get; set; }
        public double SWGT { get; set; }
        public double LNUT { get; set; }
        public double WNUT { get; set; }
        public double DOUT { get; set; }
        public double FBUT { get; set; }
        public double UBUT { get; set; }
        public double MBUT { get; set; }
        public double QBUT { get; set; }
        public double RBUT { get; set; }
        public double EBUT { get; set; }
        public double IQB { get; set; }
        public double JBUT { get; set; }
        public double IBUT { get; set; }
        public double PBUT { get; set; }
        public double MRUT { get; set; }
        public double FRUT { get; set; }
        public double AZRT { get; set; }
        public bool EKFT { get; set; }
        public bool YCFT { get; set; }
        public bool VHUT { get; set; }
        public Hand PAFT { get; set; }
        public string XZRT { get; set; }
        public CylindricalGearProfileModifications BNUT { get; set; }
        public LubricationMethods HCUT { get; set; }
        public IEnumerable<Tuple<DZU, int>> XCFT { get; set; }
    }
}

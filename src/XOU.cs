using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    /// <summary>
    /// Bevel Gear Mesh Design.
    /// </summary>
    public abstract class XOU : AGMAGleasonConicalGearMeshDesign
    {
        protected XOU(DCU P) : base((AGMAGleasonConicalGearSetDesign)P)
        {
        }

        protected XOU(JCU P, JCU TT, int GT, int DT) : base((AGMAGleasonConicalGearDesign)P, (AGMAGleasonConicalGearDesign)TT, GT, DT)
        {
        }

        /// <summary>
        /// The bevel set (spiral, Zerol, straight bevel and differential sets) of this mesh.
        /// </summary>
        public new AGMAGleasonConicalGearSetDesign QTGT => (AGMAGleasonConicalGearSetDesign)base.QTGT;

        public new YOU DAGT => (YOU)base.DAGT;

        public new YOU GAGT => (YOU)base.GAGT;

        /// <summary>
        /// Net face width: the length of the pitch cone element that both faces cover (the pitch
        /// cones of a bevel pair share their apex), from the nearer of the two outer ends to the
        /// farther of the two inner ends.
        /// </summary>
        [SFL("Net Face Width", "F'", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.LengthShort)]
        public override double TQL
        {
            get
            {
                double pinionOuter = GAGT.JEL / (2.0 * System.Math.Sin(GAGT.GQL));
                double wheelOuter = DAGT.JEL / (2.0 * System.Math.Sin(DAGT.GQL));
                return System.Math.Min(pinionOuter, wheelOuter) - System.Math.Max(pinionOuter - GAGT.JRV, wheelOuter - DAGT.JRV);
            }
        }

        // The meshed gears of a bevel mesh are bevel meshed gears.
        public new SOU EIGT => (SOU)base.EIGT;

        public new SOU QIGT => (SOU)base.QIGT;


        /// <summary>
        /// The pinion's section distance of a section given by the wheel's: the pitch cones of a
        /// bevel pair share their apex, so a section lies at the same cone distance on both.
        /// </summary>
        public virtual double TICT(double wheelSectionDistance)
        {
            return wheelSectionDistance;
        }

        /// <summary>
        /// The drawing of the mesh: both gears' teeth in the axial section (tip, toe, root and heel
        /// lines), the pinion turned through the shaft angle about the common pitch apex so that
        /// the pitch cones touch along their pitch lines.
        /// </summary>
        public VYM EOV(params string[] P)
        {
            YOU wheel = DAGT.NAGT ? GAGT : DAGT;
            YOU pinion = wheel == DAGT ? GAGT : DAGT;
            double shaftAngle = wheel.GQL + pinion.GQL;
            System.Func<UZP, UZP> wheelSection = point => point;
            System.Func<UZP, UZP> pinionSection = point => new UZP(
                point.QOA * System.Math.Cos(shaftAngle) + point.ROA * System.Math.Sin(shaftAngle),
                point.QOA * System.Math.Sin(shaftAngle) - point.ROA * System.Math.Cos(shaftAngle));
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

        /// <summary>
        /// Transverse contact ratio of the mesh: that of its ISO 10300 method B1 virtual cylindrical
        /// gears (drive flank), with the mesh's effective face width factor.
        /// </summary>
        public double FYGT => new BevelVirtualCylindricalGearSet(this, true, WTFT).FYGT;

        /// <summary>
        /// A gear's share of the backlash at the outer end, taken off its chordal thickness: half
        /// to each member, pinion or wheel, as the Gleason straight bevel dimension sheet takes it
        /// (t<sub>c</sub> = t − t³ / 6D² − B / 2).
        /// </summary>
        public double FICT(bool isPinion) => 0.5 * TotalBacklash;

        public override VYM CreateDrawable(params string[] P) => EOV(P);

        public double BACT { get; set; }
        public double YACT { get; set; }
        /// <summary>
        /// The mean section distance of the mesh: the wheel's mean cone distance R_m, from which the
        /// meshed gears' mean sections (SOU.WDKT) and mean radii R_m sin(delta) are taken.
        /// </summary>
        public double WACT => (EIGT.VRL ? EIGT : QIGT).RIV.XQL;
        public double BICT { get; set; }
        public double ZICT { get; set; }
        public double TPCT { get; set; }
        public double GPCT { get; set; }
        public double BLGT { get; set; }
        public double LLGT { get; set; }
        public double ZLGT { get; set; }
        public double EICT { get; set; }
        public double JNCT { get; set; }
        public double HNCT { get; set; }
        public double TNCT { get; set; }
        public double KIGT { get; set; }
        public double OYGT { get; set; }
        public double FPCT { get; set; }
        public double QPCT { get; set; }
        public double SPCT { get; set; }
        public double FTCT { get; set; }
        public double XTCT { get; set; }
        public Overridable<double> TLGT { get; set; }
        public double EPCT { get; set; }
        public double MPCT { get; set; }
        public double ITFT { get; set; }
    }
}

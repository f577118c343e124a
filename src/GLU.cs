using System;
using System.ComponentModel;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using CALLEMEX.Gears.GearDesigns.Bevel;
using CALLEMEX.GleasonCALLEMEXLink;

namespace CALLEMEX
{
    [Description("AGMA Gleason Conical Gear Set Design")]
    public abstract class GLU : ConicalGearSetDesign
    {
        protected GLU(int P, params int[] TT) : base(P, TT)
        {
        }

        protected GLU(XmlElement P) : base(P)
        {
        }

        protected GLU(XElement P, AGMAGleasonConicalGearGeometryMethods TT) : base(P, TT)
        {
        }

        public new XVU DAGT => (XVU)base.DAGT;

        /// <summary>
        /// LDL for the set as a whole, no member's own options counted.
        /// </summary>
        public bool LDL() => LDL(false);

        [BJV("GeometryMethod")]
        private AGMAGleasonConicalGearGeometryMethods geometryMethod;

        // The method the geometry is worked out by (AGMA 2005, Gleason, or taken from the CAGE
        // link or imported KIMoS/GEMS data).
        public virtual AGMAGleasonConicalGearGeometryMethods GDFT
        {
            get => geometryMethod;
            set
            {
                geometryMethod = value;
                AWRT();
            }
        }

        protected override void FKL(AGMAGleasonConicalGearGeometryMethods method) => geometryMethod = method;

        // Standard face-milling cutter radii by the range of wheel pitch diameters they suit, in
        // metres; the ranges overlap.
        private static readonly (double Min, double Max, double Radius)[] StandardCutterRadii =
        {
            (0.075, 0.135, 0.04445),
            (0.1, 0.17, 0.05715),
            (0.11, 0.19, 0.0635),
            (0.13, 0.23, 0.0762),
            (0.135, 0.24, 0.079375),
            (0.165, 0.285, 0.09525),
            (0.195, 0.345, 0.1143),
            (0.26, 0.455, 0.1524),
            (0.35, 0.61, 0.2032),
            (0.455, 0.8, 0.2667),
        };

        /// <summary>
        /// The standard cutter radius for the wheel pitch diameter: the smallest whose range holds
        /// it; below every range the first, above them the last.
        /// </summary>
        public double BGFT()
        {
            double wheelPitchDiameter = NQL;
            var radii = StandardCutterRadii.Where(r => wheelPitchDiameter >= r.Min && wheelPitchDiameter <= r.Max).Select(r => r.Radius).ToList();
            if (radii.Count == 0)
            {
                return wheelPitchDiameter < StandardCutterRadii[0].Min ? StandardCutterRadii[0].Radius : StandardCutterRadii[StandardCutterRadii.Length - 1].Radius;
            }
            return radii.Min();
        }

        // Standard AGMA (AGMA 2005) and standard Gleason geometry.
        public override bool LQL => GDFT == AGMAGleasonConicalGearGeometryMethods.AGMA;

        public override bool WQL => GDFT == AGMAGleasonConicalGearGeometryMethods.Gleason;

        // Rated to AGMA 2003 (bevel sets only) and to ISO 10300, by the bevel or the hypoid rating
        // setting as the kind of set asks.
        public override bool ZQL => !YFCT && BQG.LYY.LZTT == CALLEMEX.Gears.Materials.RatingMethods.AGMA;

        public override bool BQL => YFCT
            ? BQG.LYY.WZTT == CALLEMEX.Gears.Rating.Hypoid.HypoidRatingMethod.ISO
            : BQG.LYY.LZTT == CALLEMEX.Gears.Materials.RatingMethods.ISO;

        // Rated by the Gleason method, by the same setting.
        public override bool YQL => YFCT
            ? BQG.LYY.WZTT == CALLEMEX.Gears.Rating.Hypoid.HypoidRatingMethod.Gleason
            : BQG.LYY.LZTT == CALLEMEX.Gears.Materials.RatingMethods.Gleason;

        // Mean working depth h_m = h_am1 + h_am2 and clearance c = h_fm2 - h_am1 at the mean
        // section, the wheel's mean dedendum being its mean whole depth less its mean addendum.
        public override double DEL => Pinion.BEL + DAGT.BEL;

        public override double OQL => DAGT.AQL - DAGT.BEL - Pinion.BEL;

        // Outer working depth h_k = h_ae1 + h_ae2.
        public override double SQL
        {
            get => Pinion.SDL + DAGT.SDL;
            set => throw new InvalidOperationException("The outer working depth of this gear set follows from its tooth proportions.");
        }

        // Wheel finish cutter point width: the wheel's mean normal slot width at the pitch line,
        // p_m cos(beta_m) - s_mn2 (s_mn2 the wheel's mean normal circular thickness), less twice
        // the wheel's mean dedendum times tan(alpha_n).
        public override double DML()
        {
            double meanCircularPitch = Math.PI * DAGT.CQL / DAGT.SYO;
            double wheelMeanDedendum = DAGT.AQL - DAGT.BEL;
            return meanCircularPitch * Math.Cos(DAGT.KDL) - DAGT.CVKT - 2.0 * wheelMeanDedendum * Math.Tan(PressureAngle);
        }

        // The normal pressure angle of the set, as the wheel's flanks take it.
        private double PressureAngle => this is JVU bevel ? bevel.NWO : 0.5 * (MRL + DRL);

        /// <summary>
        /// A new face-milled set's cutters: the wheel's finish cutter takes the set's wheel finish cutter
        /// point width W_g (DML), and the cutters of the wheel and first pinion an edge radius of 0.12 m_et,
        /// as the straight bevel set (DFU) gives its own; a sharp (zero) edge leaves no root fillet to rate,
        /// and a zero point width holds no edge radius (the wheel's edge radius check, YOU.TVCT).
        /// </summary>
        protected void SetNewCutters()
        {
            DAGT.MQL.AXV = DML();
            foreach (RNU gear in new RNU[] { DAGT, IFCT[0] })
            {
                gear.MQL.EKL = 0.12 * GBO;
                gear.MQL.JKL = 0.12 * GBO;
            }
        }

        // Cutter tilt correction: r_c / (2 R_m2) - h_fm2 cos(theta_f2) / tan(delta_f2).
        public override double TEL(CALLEMEX.Gears.GearDesigns.Conical.ConicalManufactureMethods method)
        {
            double wheelMeanDedendum = DAGT.AQL - DAGT.BEL;
            // The wheel's mean cone distance (mean pitch diameter / 2 sin pitch angle), as the hypoid and
            // Klingelnberg sets take theirs, less the mean dedendum taken to the root plane.
            return DAGT.CQL / (2.0 * DAGT.XRCT) - wheelMeanDedendum * Math.Cos(DAGT.YEL) / Math.Tan(DAGT.RJL());
        }

        // How the cutters are chosen.
        [BJV("ManufacturingMethod")]
        public CutterMethod XUFT { get; set; } = CutterMethod.FaceMilling;

        // Blade groups of the wheel's face hobbing cutter; face milling has none.
        [SFL("Number of Blade Groups", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Number)]
        public double CutterNumberOfBladeGroups => XUFT == CutterMethod.FaceMilling ? 0 : ((FaceHobbingCutterDesign)DAGT.MQL).NumberOfBladeGroups;

        // The pressure angles of the coast (ERL) and the drive (JRL) flank, as the rating takes them.
        public double ERL => DRL;

        public double JRL => MRL;

        // The pinion of the set: the gear marked as pinion.
        private XVU Pinion => (XVU)NTGT.First(gear => ((RNU)gear).NAGT);

        // Offset angle in the pitch plane, zeta_mp (ISO 23509): the pinion's mean spiral angle less
        // the wheel's, zero for bevel gears.
        public double RRL => Pinion.KDL - DAGT.KDL;

        // Limit pressure angle, alpha_lim (ISO 23509), from the pitch angles, mean cone distances and
        // mean spiral angles of pinion and wheel; zero for bevel gears, whose cone distances and
        // spiral angles are equal.
        public double KRL
        {
            get
            {
                XVU pinion = Pinion;
                XVU wheel = DAGT;
                double tanPinion = Math.Tan(pinion.GQL);
                double tanWheel = Math.Tan(wheel.GQL);
                return -Math.Atan(tanPinion * tanWheel / Math.Cos(RRL)
                    * (pinion.XQL * Math.Sin(pinion.KDL) - wheel.XQL * Math.Sin(wheel.KDL))
                    / (pinion.XQL * tanPinion + wheel.XQL * tanWheel));
            }
        }
    }
}

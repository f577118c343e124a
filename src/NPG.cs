/*
 * Computes the Method B2 contact and bending ratings of a gear mesh from a virtual cylindrical
 * gear set (GRDT) and the two member objects ZKGT and SKGT. Most derived quantities depend on the
 * contact coordinate yI (EKDT). When KKDT holds, yI is the closed-form FRDT. Otherwise
 * SolveYiForHypoidGear searches [-RKDT, RKDT], evaluating the geometry factor as a function of yI.
 * From yI the chain runs through length of action, load sharing ratio, contact line length,
 * profile radii, relative radius, geometry factor VYGT and nominal stress FJDT, ending in RRDT.
 * The protected overrides hand these values to the base class, and subclasses supply AKDT through
 * CEV.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    [System.ComponentModel.Description("ISO 10300 Mesh Single Flank Rating Method B2")]
    public abstract class NPG : CPG<DPG>
    {
        /// <summary>
        /// Each subclass supplies this value; AKDT returns it unchanged, and both QRDT and REV
        /// consume it.
        /// </summary>
        protected abstract double CEV { get; }

        protected NPG(VPG<DPG> P) : base(P)
        {
        }

        /// <summary>
        /// PKGT.RCDT picks the per-member object: BPG when set, HNG otherwise. Both receive P cast
        /// to OPG, so any other QXG throws InvalidCastException.
        /// </summary>
        protected override JFG HDV(QXG P)
        {
            if (PKGT.RCDT)
            {
                return new BPG((OPG)P, this);
            }
            else
            {
                return new HNG((OPG)P, this);
            }
        }

        [ExpandableProperty("Virtual Cylindrical Gear Set Method B2")]
        public JPG GRDT => (JPG)PKGT.BPGT;
        [ExpandableProperty("Virtual Wheel")]
        protected DPG DRDT => GRDT.VirtualWheel;
        [ExpandableProperty("Virtual Pinion")]
        protected DPG URDT => GRDT.VirtualPinion;
        /// <summary>
        /// Hides the base property behind an ENG-typed view. The getter casts the stored base
        /// value, so it throws if another type was assigned; the setter writes straight to the base
        /// property.
        /// </summary>
        public new ENG ZKGT
        {
            get
            {
                return (ENG)base.ZKGT;
            }
            set
            {
                base.ZKGT = value;
            }
        }
        /// <summary>
        /// Same pattern as ZKGT for the other member; the B2 formulas read SYO, JRV and TTO from
        /// its IKGT and DYDT directly.
        /// </summary>
        public new ENG SKGT
        {
            get
            {
                return (ENG)base.SKGT;
            }
            set
            {
                base.SKGT = value;
            }
        }
        double VirtualFaceWidth => GRDT.GDDT;
        double VirtualHelixAngle => DRDT.XSGT;
        double VirtualPressureAngle => DRDT.OHDT;
        protected override double EEV()
        {
            return JRDT;
        }
        double VirtualBaseHelixAngle => GRDT.ZGDT;
        [SFL("Transverse Load Factors for Contact Method B2", "K<sub>Hα</sub>", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Unitless)]
        [LHV("ISO 10300-1:2014", "39 b")]
        public double JRDT
        {
            get
            {
                // Returns 1 when OMDT is below 1, otherwise OMDT capped at SHDT / RDDT / ORDT.
                // Example: SHDT 1.5, RDDT 1, ORDT 0.8 give a cap of 1.875, so OMDT 2 returns 1.875
                // and OMDT 1.3 returns 1.3.
                var L = OMDT;
                if (L < 1)
                {
                    return 1;
                }

                var L1 = (SHDT / RDDT / ORDT);
                if (L >= L1)
                {
                    return L1;
                }

                return L;
            }
        }
        /// <summary>
        /// Reciprocal of the pitting load sharing ratio ORDT; a ratio of 0.8 gives 1.25.
        /// </summary>
        protected override double QEV()
        {
            return 1/ORDT;
        }
        protected override double REV()
        {
            return 1/ AKDT;
        }
        [SFL("Transverse Load Factors for Bending Method B2", "K<sub>Fα</sub>", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Unitless)]
        [LHV("ISO 10300-1:2014", "40 b")]
        public double QRDT
        {
            get
            {
                // Same clamp as JRDT, but the cap divides by AKDT instead of ORDT, so the two
                // factors differ only when their caps bind.
                var L = OMDT;
                if (L < 1)
                {
                    return 1;
                }

                var L1 = (SHDT / RDDT / AKDT);
                if (L >= L1)
                {
                    return L1;
                }

                return L;
            }
        }
        protected override double JEV()
        {
            return QRDT;
        }
        protected double QHDT => DRDT.GHDT;
        protected override double KEV()
        {
            return TKDT * QHDT;
        }
        /// <summary>
        /// Scales the nominal stress FJDT by the square root of VXTT · PUV · GMDT and by the larger
        /// member adjustment factor QKDT.
        /// </summary>
        [SFL("Contact Stress (Method B2)", "σ<sub>H-B2</sub>", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Stress)]
        [LHV("ISO 10300-2:2014", "20")]
        public double RRDT => FJDT * Math.Sqrt(VXTT * PUV * GMDT) * QKDT;
        [SFL("Nominal Value Of Contact Stress (Method B2)", "σ<sub>H0-B2</sub>", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Stress)]
        [LHV("ISO 10300-2:2014", "21")]
        public double FJDT
        {
            get
            {
                double ACDT = ZKGT.ACDT;
                double QEL = ZKGT.QEL;
                double JRV = SKGT.IKGT.JRV;
                double DEV = VYGT;
                double PDNT = JKDT;
                double SYO1 = ZKGT.IKGT.SYO;
                double SYO2 = SKGT.IKGT.SYO;
                double QAC = DRDT.KSGT.DAGT.IQL;
                // Multiplies ZKGT's ACDT and QEL by the face width factor JKDT and divides by
                // SKGT's JRV and the geometry factor VYGT. It then multiplies by KWP.RT of SYO2 /
                // SYO1 / QAC, takes the square root and scales by ENGT. VYGT depends on yI, so a
                // NaN yI carries through to this result.
                double t = Math.Sqrt(ACDT * QEL * PDNT / (JRV * DEV) * KWP.RT(SYO2 / SYO1 / QAC)) * ENGT;
                return t;
            }
        }

        /// <summary>
        /// Sums both members' DYDT and scales by the cosine of the virtual base helix angle; CRDT,
        /// the contact line length and the position change all reuse it.
        /// </summary>
        [SFL("Radius Of Curvature Change", "ρ<sub>Δred</sub>", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Unitless)]
        [LHV("ISO 10300-2:2014", "33")]
        public double KRDT => Math.Cos(VirtualBaseHelixAngle) * (SKGT.DYDT + ZKGT.DYDT);
        [SFL("Relative Length Of Action Within The Contact Ellipse", "g<sub>η</sub>", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Unitless)]
        [LHV("ISO 10300-2:2014", "34")]
        public double CRDT => Math.Sqrt(KWP.RT(KRDT * Math.Cos(VirtualBaseHelixAngle)) + KWP.RT(GRDT.TDDT * Math.Sin(VirtualBaseHelixAngle)));
        /// <summary>
        /// Closed-form yI used when KKDT holds: half of RKDT minus the adjacent tooth pitch SGDT.
        /// For example, RKDT 20 and pitch 6 give yI = 4.
        /// </summary>
        [LHV("ISO 10300-2:2014", "35")]
        [SFL("y<sub>I</sub> For Bevel And Zerol Bevel Gear", "y<sub>I</sub>", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Unitless)]
        public double FRDT => RKDT / 2D - AdjacentToothPitch;
        double AdjacentToothPitch => GRDT.SGDT;
        [SFL("Length Of Action At Critical Point", "g<sub>ηI</sub>", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Unitless)]
        [LHV("ISO 10300-2:2014", "36")]
        public double ARDT => LengthOfAction(EKDT);
        /// <summary>
        /// Math.Sqrt returns NaN for a negative argument, so a yI that is too large relative to
        /// CRDT gives NaN here and in every value built on it.
        /// </summary>
        private double LengthOfAction(double yI) => Math.Sqrt(KWP.RT(CRDT) - 4D * KWP.RT(yI));
        [SFL("Length Of Action Considering Adjacent Teeth", "g<sub>ηIΣ</sub>", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Unitless)]
        [LHV("ISO 10300-2:2014", "37")]
        public double PRDT => Math.Pow(LengthOfActionCubeSum(EKDT), 1D / 3);
        /// <summary>
        /// Adds neighbouring contact positions to the central term KWP.KT(R). The six candidates
        /// form three pairs with growing pitch multiples, and within a pair they differ only in the
        /// sign of the 2·yI term. Only positive candidates count, each raised to the power 1.5.
        /// When none is positive, the empty Sum yields 0 and only the central term remains.
        /// </summary>
        private double LengthOfActionCubeSum(double yI)
        {
            double R = LengthOfAction(yI);
            List<double> T = new List<double>();
            T.Add(KWP.RT(R) - 4D * AdjacentToothPitch * (AdjacentToothPitch + 2D * yI));
            T.Add(KWP.RT(R) - 4D * AdjacentToothPitch * (AdjacentToothPitch - 2D * yI));
            T.Add(KWP.RT(R) - 8D * AdjacentToothPitch * (2D * AdjacentToothPitch + 2D * yI));
            T.Add(KWP.RT(R) - 8D * AdjacentToothPitch * (2D * AdjacentToothPitch - 2D * yI));
            T.Add(KWP.RT(R) - 16D * AdjacentToothPitch * (4D * AdjacentToothPitch + 2D * yI));
            T.Add(KWP.RT(R) - 16D * AdjacentToothPitch * (4D * AdjacentToothPitch - 2D * yI));

            double M = T.Where(x => x > 0).Sum(x => Math.Pow(x, 1.5D));
            return KWP.KT(R) + M;
        }
        [SFL("Load Sharing Ratio For Pitting Method B2", "ε<sub>NI</sub>", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Unitless)]
        [LHV("ISO 10300-2:2014", "38")]
        public double ORDT => VRDT(EKDT);
        /// <summary>
        /// Public so the ratio can be evaluated at any yI. Because the neighbour sum is never
        /// negative, the ratio is at most 1 whenever KWP.KT of the length of action is positive,
        /// and it reaches 1 when no neighbour contributes.
        /// </summary>
        public double VRDT(double P) => KWP.KT(LengthOfAction(P)) / LengthOfActionCubeSum(P);
        [SFL("Length Of Contact Line", "g<sub>c</sub>", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Unitless)]
        [LHV("ISO 10300-2:2014", "39")]
        public double GGDT => LengthOfContactLine(EKDT);
        /// <summary>
        /// Scales the length of action by KRDT and TDDT and divides by KWP.RT of CRDT, so a NaN
        /// length of action gives a NaN line length.
        /// </summary>
        private double LengthOfContactLine(double yI) => LengthOfAction(yI) * KRDT * GRDT.TDDT / KWP.RT(CRDT);
        [SFL("Position Change Alone Path Of Contact", "g<sub>ηΔ</sub>", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Unitless)]
        [LHV("ISO 10300-2:2014", "40")]
        public double WRDT => PositionChangeAlongPathOfContact(EKDT);
        private double PositionChangeAlongPathOfContact(double yI)//ηΔi(ηi)
        {
            double THCT = GRDT.OGDT;
            double ALM = VirtualBaseHelixAngle;
            double LI = LengthOfContactLine(yI);
            double PI = CRDT;


            // The first term is the only one proportional to yI. The others add OGDT times the
            // contact line length times the tangent of the base helix angle, plus half of KRDT
            // over its cosine, and subtract SKGT's DYDT.
            double MVN = KWP.RT(KRDT) * yI / KWP.RT(PI) + THCT * LI * Math.Tan(ALM) + 0.5 * KRDT / Math.Cos(ALM) - SKGT.DYDT;
            return MVN;
        }
        [SFL("Intermediate Value X", "X", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Unitless)]
        [LHV("ISO 10300-2:2014", "41")]
        public double BRDT
        {
            get
            {
                double N1 = GRDT.YGDT;
                double M1 = GRDT.LGDT;
                double G1 = GRDT.WGDT;

                double P1 = GRDT.RRL;

                // Combines the squared-form contact line sine ratio with the angles LGDT, WGDT and
                // RRL, then divides by the sine of the virtual pressure angle and the cosine of
                // RRL.
                double X = (KWP.RT(GRDT.ContactLineSineRatio) * Math.Cos(M1) * Math.Cos(P1 - G1) * Math.Cos(G1) / Math.Sin(VirtualPressureAngle) / Math.Cos(P1));

                return X;
            }
        }
        [SFL("Pinion Profile Radius Of Curvature", "ρ", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Unitless)]
        [LHV("ISO 10300-2:2014", "42")]
        public double ZRDT => ProfileRadiusOfCurvature(EKDT, true);
        [LHV("ISO 10300-2:2014", "42")]
        [SFL("Wheel Profile Radius Of Curvature", "ρ", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Unitless)]
        public double SRDT => ProfileRadiusOfCurvature(EKDT, false);
        private double ProfileRadiusOfCurvature(double yI, bool isPinion)//ρi/dti
        {
            // The sign adds the yI-dependent shift to the pinion radius and subtracts it from the
            // wheel radius. Their sum, (URDT.CHDT + DRDT.CHDT) · BRDT, therefore does not depend
            // on yI.
            double II = isPinion ? 1 : -1;
            DPG L = isPinion ? URDT : DRDT;
            double GPR = PositionChangeAlongPathOfContact(yI);
            double HT = L.CHDT * BRDT + II * GPR;
            return HT;
        }
        [SFL("Relative Radius Of Profile Curvature Between Pinion And Wheel", "ρ<sub>t</sub>", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Unitless)]
        [LHV("ISO 10300-2:2014", "43")]
        public double TKDT => RelativeRadiusOfProfileCurvature(EKDT);
        private double RelativeRadiusOfProfileCurvature(double yI)
        {
            double ZET = ProfileRadiusOfCurvature(yI, true);
            double SRDT = ProfileRadiusOfCurvature(yI, false);

            // Product over sum of the two radii; radii 20 and 30 give 600 / 50 = 12.
            double RT = ZET * SRDT / (ZET + SRDT);
            return RT;
        }
        [SFL("Inertia Factor Value X", "X", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Unitless)]
        [LHV("ISO 10300-2:2014", "44")]
        public double DKDT
        {
            get
            {
                // SHDT above 2 gives 1; otherwise the result is 2 / SHDT. So 1.6 gives 1.25, and
                // exactly 2 also gives 1, keeping the value continuous.
                if (SHDT > 2)
                {
                    return 1;
                }

                return 2 / SHDT;
            }
        }
        [SFL("Pitting Resistance Geometry Factor", "Z<sub>I</sub>", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Unitless)]
        [LHV("ISO 10300-2:2014", "45")]
        public double VYGT => PittingResistanceGeometryFactor(EKDT);
        private double PittingResistanceGeometryFactor(double yI)
        {
            double GGR = VRDT(yI);
            double GTH = LengthOfContactLine(yI);
            double JYO = ZKGT.IKGT.SYO;
            double YFH = GRDT.TDDT;
            double UFK = DKDT;
            double HGR = RelativeRadiusOfProfileCurvature(yI);

            // Grows with the contact line length, the relative radius and DTDT, and shrinks as the
            // load sharing ratio, TDDT, ZKGT's SYO, DKDT and QHDT grow. The hypoid solver
            // evaluates it at trial yI values; VYGT evaluates it at EKDT.
            double X = GTH * HGR * Math.Cos(VirtualPressureAngle) * DTDT / (YFH * JYO * UFK * GGR * QHDT);
            return X;
        }

        [SFL("y<sub>I</sub> For Hypoid Gear", "y<sub>I</sub>", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Unitless)]
        [LHV("ISO 10300-2:2014", "36-45")]
        public double MKDT => Cache.LT<double>("YiForHypoidGear", SolveYiForHypoidGear);
        [SFL("y<sub>I</sub>", "y<sub>I</sub>", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Unitless)]
        [LHV("ISO 10300-2:2014", "35-45")]
        public double EKDT => KKDT ? FRDT : MKDT;
        [SFL("Face Width Factor", "Z<sub>FW</sub>", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Unitless)]
        [LHV("ISO 10300-2:2014", "46")]
        public double JKDT
        {
            get
            {
                // Piecewise in SKGT's JRV: 0.5 below 0.0127, 0.83 above 0.0798, and linear in
                // between. The line meets both bounds: 0.0127 gives about 0.49998 and 0.0798 about
                // 0.8301. Between them, 0.05 gives 0.246 + 0.4375 = 0.6835.
                double JRU = SKGT.IKGT.JRV;
                if (JRU > 0.0798)
                {
                    return 0.83;
                }

                if (JRU < 0.0127)
                {
                    return 0.5;
                }
                else
                {
                    return 0.00492 * JRU * 1000 + 0.4375;
                }
            }
        }

        [SFL("Contact Stress Adjustment Factor", "Z<sub>A</sub>", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Unitless)]
        [LHV("ISO 10300-2:2014", "47")]
        public double QKDT
        {
            get
            {
                // The larger of the two members' adjustment factors governs.
                var L = ZKGT.QKDT;
                var L1 = SKGT.QKDT;

                return Math.Max(L, L1);
            }
        }
        protected double RKDT => GRDT.XGDT;
        /// <summary>
        /// Compares CDDT with 0 at 1e-9 through XBP.WG. The result picks FRDT over the solved yI
        /// and, together with CKDT, the XKDT branch of FKDT.
        /// </summary>
        protected bool KKDT => XBP.WG(CDDT, 0, 1e-9);
        /// <summary>
        /// Same comparison, applied to the absolute TTO of SKGT's IKGT.
        /// </summary>
        protected bool CKDT => XBP.WG(Math.Abs(SKGT.IKGT.TTO), 0, 1E-09);
        /// <summary>
        /// Uses XKDT only when CKDT and KKDT both hold; invalidReportableProperties flags XKDT in
        /// every other case.
        /// </summary>
        [SFL("Relative Length Of Action Ellipse Contact", "g<sub>η</sub>", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.MillimeterRadian)]
        [LHV("ISO 10300-2:2014", "34")]
        [LHV("ISO 10300-3:2014", "55")]
        public double FKDT => CKDT && KKDT ? XKDT : CRDT;
        /// <summary>
        /// Unlike CRDT, uses the virtual helix angle rather than the base helix angle, together
        /// with RKDT and the virtual face width.
        /// </summary>
        [SFL("Relative Length Of Action Ellipse Contact For Statically Loaded Straight Bevel And Zerol Bevel Gears", "g<sub>η</sub>", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.MillimeterRadian)]
        [LHV("ISO 10300-3:2014", "55")]
        public double XKDT => Math.Sqrt(KWP.RT(RKDT * KWP.RT(Math.Cos(VirtualHelixAngle))) + KWP.RT(VirtualFaceWidth * Math.Sin(VirtualHelixAngle)));
        [LHV("ISO 10300-3:2014", "126")]
        [SFL("Load Sharing Ratio For Bending Method B2", "ε<sub>N</sub>", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Unitless)]
        [LHV("ISO 10300-3:2014", "68")]
        public double AKDT => CEV;
        #region 报告属性用于违法属性检查
        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (var L in base.invalidReportableProperties)
                {
                    yield return L;
                }

                // Flags XKDT exactly when FKDT does not use it, after passing through all
                // base-class entries.
                if (!(CKDT && KKDT))
                {
                    yield return (() => XKDT);
                }

            }
        }
        #endregion
        #region 方法隐藏
        private double SolveYiForHypoidGear()
        {
            // Hands the geometry factor as a function of yI to CRN and YRN over the symmetric
            // interval from -RKDT to RKDT, with tolerances 1E-10 and 1E-8. The result is read back
            // through FRN.FU after QD(0).
            var L = new DoubleRange(-RKDT, RKDT);
            var gN = new Func<double, object[], double>(PittingResistanceGeometryFactorAt);
            var L1 = new YRN(new CRN(gN), L, 1E-10, 1E-8);

            L1.QD(0);
            var L2 = ((FRN)L1).FU();

            if (!double.IsNaN(L2))
            {
                return L2;
            }

            return double.NaN;
        }
        /// <summary>
        /// Adapter matching Func&lt;double, object[], double&gt;; args is ignored and yI goes
        /// straight to PittingResistanceGeometryFactor.
        /// </summary>
        private double PittingResistanceGeometryFactorAt(double yI, object[] args)
        {
            double T = PittingResistanceGeometryFactor(yI);
            return T;
        }
        #endregion
    }
}

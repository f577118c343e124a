using System;
using System.Linq;
using CALLEMEX.Materials;
using System.ComponentModel;
using CALLEMEX.Utility.UnitsAndMeasurements;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX
{
    /// <summary>
    /// Implements the ISO Single Flank Rating Method B2 for pinion and gear.
    /// </summary>
    [Description("ISO 10300 Single Flank Rating Method B2")]
    public abstract class ENG : WPG<DPG>
    {
        /// <summary>
        /// Both angles are read once at construction and never refreshed, so later changes to the
        /// source object are not seen by this rating.
        /// </summary>
        readonly double pressureAngle;
        readonly double shaftAngle;

        protected abstract double OEV { get; }
        protected abstract double VEV { get; }
        protected abstract double LEV { get; }
        protected abstract double WEV { get; }
        protected abstract double YEV { get; }
        protected abstract double BEV { get; }
        protected abstract double ZEV { get; }

        /// <summary>
        /// Create the method.
        /// </summary>
        protected ENG(OPG P, CPG<DPG> TT)
            : base(P, TT)
        {
            this.pressureAngle = P.KDL;
            this.shaftAngle = P.GCDT;
        }

        /// <summary>
        /// Get the calculation interface.
        /// </summary>
        public NPG QWDT { get { return base.FUV as NPG; } }

        /// <summary>
        /// Gets the relevant Tooth set.
        /// </summary>
        protected JPG RWDT { get { return QWDT.GRDT; } }

        /// <summary>
        /// Gets the virtual Gear.
        /// </summary>
        protected DPG DRDT { get { return RWDT.VirtualWheel; } }

        /// <summary>
        /// Gets the virtual pinion.
        /// </summary>
        protected DPG URDT { get { return RWDT.VirtualPinion; } }

        /// <summary>
        /// Gets the virtual gear of the member being rated.
        /// </summary>
        DPG RatedVirtualGear { get { return CCDT ? URDT : DRDT; } }
        /// <summary>
        /// Gets the helix angle.
        /// </summary>
        double HelixAngle { get { return RatedVirtualGear.OHDT; } }
        /// <summary>
        /// Get the half face width.
        /// </summary>
        protected double CWDT
        {
            get
            {
                return QEL / 2;
            }
        }
        /// <summary>
        /// Gets the tip radius.
        /// </summary>
        protected double RKDT { get { return RWDT.XGDT; } }
        protected double KTDT { get { return PWDT.XSGT; } }
        /// <summary>
        /// Gets the pressure angle
        /// </summary>
        double PressureAngle { get { return this.pressureAngle; } }
        /// <summary>
        /// Gets the shaft angle.
        /// </summary>
        double ShaftAngle { get { return this.shaftAngle; } }
        protected double AWDT { get { return PWDT.GHDT; } }
        /// <summary>
        /// The outer transverse module m_et, to which Y_J and Y_P refer the stress (AGMA's J).
        /// </summary>
        double OuterTransverseModule { get { return PWDT.KSGT.QTGT.GBO; } }
        double FaceWidth { get { return IKGT.JRV; } }
        protected override double IEV()
        {
            return LYDT;
        }
        /// <summary>
        /// Gets the Pinion
        /// </summary>
        protected DPG PWDT { get { return (DPG)IKGT.NKDT; } }
        /// <summary>
        /// Gets the normal root radius
        /// </summary>
        protected double NWDT { get { return RWDT.OGDT; } }
        /// <summary>
        /// Gets the clearance at the root angle.
        /// </summary>
        protected double OWDT { get { return XCDT(FCDT); } }
        /// <summary>
        /// Gets the virtual addendum of the gear.
        /// </summary>
        protected double VWDT { get { return DRDT.PHDT; } }

        /// <summary>
        /// Gets the virtual addendum of the pinion.
        /// </summary>
        protected double LWDT { get { return URDT.PHDT; } }

        /// <summary>
        /// Gets the virtual dedendum of the gear.
        /// </summary>
        protected double WWDT { get { return DRDT.XHDT; } }

        /// <summary>
        /// Gets the virtual dedendum of the pinion.
        /// </summary>
        protected double YWDT { get { return URDT.XHDT; } }
        /// <summary>
        /// Gets the virtual face width of the gear.
        /// </summary>
        protected double WBGT { get { return DRDT.FHDT; } }

        /// <summary>
        /// Gets the virtual face width of the pinion.
        /// </summary>
        protected double LBGT { get { return URDT.FHDT; } }
        /// <summary>
        /// Gets the virtual face width of the member being rated.
        /// </summary>
        protected double BWDT { get { return RatedVirtualGear.FHDT; } }

        #region Static Stresses
        /// <summary>
        /// Gets the calculated stress for the specified failure mode.
        /// </summary>
        public override double LGV(FailureModes P)
        {
            // The contact modes (pitting, as the flank rating rates Contact, static contact and scuffing) share the
            // set-level contact stress; every other mode uses this member's root stress. The result is cached per
            // failure mode, keyed by the enum's integer value.
            return Cache.LT(string.Concat("CalculatedStressFor", (int)P),() => P == FailureModes.ContactPitting || P == FailureModes.ContactScuffing
                || P == FailureModes.Pitting || P == FailureModes.Contact || P == FailureModes.StaticContact ? QWDT.RRDT : UYDT);
        }

        /// <summary>
        /// Gets the failure mode maximum.
        /// </summary>
        protected override double AEV()
        {
            return SWDT;
        }
        /// <summary>
        /// Gets the allowable contact stress for the material.
        /// </summary>
        double AllowableContactStress()
        {
            // Each class returns a stress in pascals. Classes not listed here throw rather than
            // fall back to a default value.
            QualityGrade Q = SDV.PQMT;
            switch (LCDT)
            {
                case ISOMaterialClasses.Nitrided2:
                    // A value of SDV.VADG above 690 selects 1.1e9 Pa instead of 1e9 Pa.
                    return SDV.VADG>690?1.1e9:1e9;
                case ISOMaterialClasses.NitridedSteels:
                case ISOMaterialClasses.Case:
                    return 1e9;
                case ISOMaterialClasses.NormalisedSteelEN10111:
                    return Q!=QualityGrade.Standard?1.31e9:1.21e9;
                case ISOMaterialClasses.NormalisedSteel:
                    return Q==QualityGrade.Standard?1.38e9:(Q==QualityGrade.High?1.55e9:1.72e9);
                case ISOMaterialClasses.Nitrided:
                case ISOMaterialClasses.TransitionalNitrided:
                case ISOMaterialClasses.Nitrided1:
                case ISOMaterialClasses.TransitionalNitrided00:
                    // Linear in SDV.RADG with a different slope and offset per grade, scaled to
                    // pascals. For example, 300 at standard grade gives (300*2.35+162.89)*1e6 =
                    // 867.89e6 Pa.
                    return Q==QualityGrade.Standard?(SDV.RADG*2.35+162.89)*1e6:(SDV.RADG*2.51+203.86)*1e6;
                case ISOMaterialClasses.CastIron:
                case ISOMaterialClasses.CastIron1:
                case ISOMaterialClasses.NodularCastIron:
                    return SDV.NADG>300?9.3e8:6.5e8;
                case ISOMaterialClasses.ToughmetModI:
                case ISOMaterialClasses.Hardened:
                case ISOMaterialClasses.Differential:
                case ISOMaterialClasses.ToughmetModII:
                    return SDV.NADG>200?4.5E8:3.45E8;
                default:
                    throw JMV.EG(LCDT);
            }
        }
        /// <summary>
        /// Gets the permissible contact stress.
        /// </summary>
        [SFL("Permissible Contact Stress Method B2", "σ<sub>HP-B2</sub>", MeasurementType.Stress, new UVL[0])]
        [LHV("ISO 10300-2:2014", "22")]
        public double SWDT
        {
            get
            {
                double contactFactor = DFDT;
                double lifeFactor = this.YJV;
                // The permissible stress is the product of four factors, so a zero in any one of
                // them makes the whole value zero.
                return KPGT * lifeFactor * GFDT * contactFactor;
            }
        }
        protected override double FEV()
        {
            return 1;
        }
        protected override double XEV()
        {
            return 1;
        }
        /// <summary>
        /// Gets the contact stress safety factor.
        /// </summary>
        [SFL("Safety Factor (Contact) For Method B2", "S<sub>H-B2</sub>", MeasurementType.DimensionlessStatistic, new UVL[0])]
        [LHV("ISO 10300-2:2014", "23")]
        public double MKGT
        {
            get
            {
                return this.WGV(FailureModes.Contact);
            }
        }
        [SFL("Cos Pressure Angle At Point Of Load Application", "cos<sub>αL</sub>", MeasurementType.Ratio, new UVL[0])]
        [LHV("ISO 10300-2:2014", "31")]
        public double HYDT
        {
            get
            {
                double temp = ComputealphaB2();
                // The cosine shrinks as the gap between ASGT and the rated face width grows. If
                // the bracket becomes negative the cosine goes negative, and Acos below then
                // returns an obtuse angle.
                double cosaXL = Math.Cos(HelixAngle) * (1 - (RatedVirtualGear.ASGT - BWDT) * temp);
                return cosaXL;
            }
        }
        [SFL("Pressure Angle At Point Of Load Application", "α<sub>L</sub>", MeasurementType.Angle, new UVL[0])]
        [LHV("ISO 10300-2:2014", "31")]
        public double TYDT
        {
            get
            {
                return Math.Acos(HYDT);
            }
        }
        private double ComputealphaB2()
        {
            // Shared by the load-point cosine and by DYDT, which takes its reciprocal. The
            // denominator is zero when ASGT - BWDT + CHDT = 0.
            return KWP.RT(Math.Cos(PressureAngle)) / (RatedVirtualGear.ASGT - BWDT + RatedVirtualGear.CHDT);
        }
        [LHV("ISO 10300-2:2014", "32")]
        /// <summary>
        /// Gets the radius of curvature difference between the point of load and the mean point.
        /// </summary>
        [SFL("Radius Of Curvature Difference Between Point Of Load And Mean Point", "ρ<sub>Δ</sub>", MeasurementType.Ratio, new UVL[0])]
        public double DYDT
        {
            get
            {
                // x is the reciprocal of ComputealphaB2, so it is undefined when the cosine term
                // passed to KWP.RT is zero.
                double x = 1 / ComputealphaB2();
                double delpho = x * HYDT * (Math.Tan(TYDT) - Math.Tan(HelixAngle));
                return delpho;
            }
        }


        /// <summary>
        /// Gets the contact stress adjustment factor.
        /// </summary>
        [SFL("Contact Stress Adjustment Factor", "Z<sub>A</sub>", MeasurementType.Ratio, new UVL[0])]
        [LHV("ISO 10300-2:2014", "47")]
        public double QKDT
        {
            get
            {
                // This is the material's stored value divided by the class allowable, so it is 1
                // when they match. An unsupported material class throws from
                // AllowableContactStress.
                return SDV.NBO / AllowableContactStress();
            }
        }


        #endregion

        #region Dynamic Stress

        /// <summary>
        /// Gets the tooth root stress.
        /// </summary>
        [SFL("Tooth Root Stress (Method B2)", "σ<sub>F-B2</sub>", MeasurementType.Stress, new UVL[0])]
        [LHV("ISO 10300-3:2014", "44")]
        public double UYDT { get { return MFDT; } }

        protected override double PEV()
        {
            return MYDT;
        }
        protected override double NEV()
        {
            return WYDT;
        }
        /// <summary>
        /// Gets the nominal value of the root stress.
        /// </summary>
        [SFL("Nominal Value Of Root Stress (Method B2)", "σ<sub>F0-B2</sub>", MeasurementType.Stress, new UVL[0])]
        [LHV("ISO 10300-3:2014", "45")]
        public double MYDT
        {
            get
            {
                double FT = CCDT ? QWDT.ZKGT.ACDT : QWDT.SKGT.ACDT;
                // Tangential force is taken from the pinion or wheel side to match the member
                // being rated, then divided by face width and DTDT before scaling by the geometry
                // factor.
                double sigma = FT / FaceWidth / DTDT * EYDT;
                return sigma;
            }
        }

        /// <summary>
        /// Gets the combined geometry factor.
        /// </summary>
        [SFL("Combined Geometry Factor", "Y<sub>P</sub>", MeasurementType.Ratio, new UVL[0])]
        [LHV("ISO 10300-3:2014", "46")]
        public double EYDT
        {
            get
            {
                // DTDT appears here and also divides the nominal stress, so it cancels out of
                // MYDT.
                return VYDT / this.VUV * ShaftAngle * DTDT / KWP.RT(OuterTransverseModule);
            }
        }
        [SFL("Permissible Tooth Root Stress Method B2", "σ<sub>FP-B2</sub>", MeasurementType.Stress, new UVL[0])]
        [LHV("ISO 10300-3:2014", "48")]
        public double JYDT
        {
            get
            {
                return EFDT;
            }
        }
        [SFL("Safety Factor (Bending) For Method B2", "S<sub>F-B2</sub>", MeasurementType.DimensionlessStatistic, new UVL[0])]
        [LHV("ISO 10300-3:2014", "50")]
        public double UKGT
        {
            get
            {
                return this.WGV(FailureModes.Bending);
            }
        }
        #endregion

        /// <summary>
        /// Gets the geometry factor for the relative root.
        /// </summary>
        [SFL("Geometry Factor", "Y<sub>J</sub>", MeasurementType.Ratio, new UVL[0])]
        [LHV("ISO 10300-3:2014", "51")]
        public double VUV
        {
            get
            {
                // Cached, because the geometry factor pulls in several derived properties that are
                // each recomputed on every access.
                return Cache.LT("GeometryFactor",ComputeGeometryFactor);
            }
        }

        /// <summary>
        /// Gets the relative root fillet radius.
        /// </summary>
        [SFL("Relative Fillet Radius At Root Of Tooth", "r<sub>mf</sub>", MeasurementType.Length, new UVL[0])]
        [LHV("ISO 10300-3:2014", "173")]
        public double QYDT
        {
            get
            {
                double dedendum = CCDT ? YWDT : WWDT;
                double addendum = CCDT ? LWDT : VWDT;
                // Uses the rated member's own dedendum and addendum. The denominator is zero when
                // BWDT equals addendum minus dedendum.
                double root = KWP.RT(dedendum - addendum) / (BWDT + dedendum - addendum) + addendum;
                return root;
            }
        }


        private double InertiaRatio => RWDT.IGDT;
        /// <summary>
        /// Gets the stress concentration factor for external meshes.
        /// </summary>
        [SFL("Stress Concentration And Correction Factor", "Y<sub>f</sub>", MeasurementType.Ratio, new UVL[0])]
        [LHV("ISO 10300-3:2014", "174")]
        public double RYDT
        {
            get
            {
                double yf = KYDT + Math.Pow(2 * BEV / QYDT, CYDT) * Math.Pow(2 * BEV / LEV, FYDT);
                return yf;
            }
        }
        /// <summary>
        /// The L-factor.
        /// </summary>
        [SFL("L", "L", MeasurementType.Angle, new UVL[0])]
        [LHV("ISO 10300-3:2014", "175")]
        public double KYDT
        {
            get
            {
                // Coefficients are applied to the pressure angle in degrees; L, M and O below are plain numbers.
                return 0.3254545 - 0.0072727 * UnitConversions.ToDegrees(OWDT);
            }
        }
        /// <summary>
        /// The M-factor.
        /// </summary>
        [SFL("M", "M", MeasurementType.Angle, new UVL[0])]
        [LHV("ISO 10300-3:2014", "176")]
        public double CYDT
        {
            get
            {
                return 0.3318182 - 0.0090909 * UnitConversions.ToDegrees(OWDT);
            }
        }
        /// <summary>
        /// The O-factor.
        /// </summary>
        [LHV("ISO 10300-3:2014", "177")]
        [SFL("O", "O", MeasurementType.Angle, new UVL[0])]
        public double FYDT
        {
            get
            {
                return 0.2681818 + 0.0090909 * UnitConversions.ToDegrees(OWDT);
            }
        }
        /// <summary>
        /// Gets the inertia factor.
        /// </summary>
        [LHV("ISO 10300-3:2014", "178")]
        [SFL("Inertia Factor", "Y<sub>i</sub>", MeasurementType.Ratio, new UVL[0])]
        public double DKDT
        {
            get
            {
                double i = 1;
                // The factor only applies when IKGT.TTO is nonzero and the inertia ratio is below
                // 2. For example, a ratio of 1.6 gives 2/1.6 = 1.25; otherwise the factor is 1.
                if(Math.Abs(IKGT.TTO)>0&&InertiaRatio<2)
                {
                    i = 2 / InertiaRatio;
                }
                return i;
            }
        }

        /// <summary>
        /// Gets the projected length of the instantaneous contact in the tooth lengthwise direction.
        /// </summary>
        [SFL("Projected Length Of the Instantaneous Contact Line In the Tooth Lengthwise Direction", "g<sub>k</sub>", MeasurementType.Length, new UVL[0])]
        [LHV("ISO 10300-3:2014", "179")]
        public double XYDT
        {
            get
            {
                double bk = FaceWidth * RKDT * this.ZEV * KWP.RT(Math.Cos(KTDT)) / KWP.RT(QWDT.FKDT);
                return bk;
            }
        }
        /// <summary>
        /// Gets the toe increment.
        /// </summary>
        [LHV("ISO 10300-3:2014", "180")]
        [SFL("Toe Increment", "Δb'<sub>i</sub>", MeasurementType.Length, new UVL[0])]
        public double AYDT => Increment(true);
        double Increment(bool i)
        {
            double sign = i ? 1 : -1;
            // The toe and heel increments differ only in the sign of OEV; each runs along the tooth, at
            // the spiral angle to the face width, as the whole leftover width of NYDT and OYDT.
            double val = ((FaceWidth - XYDT) / 2 - sign * this.OEV) / Math.Cos(PressureAngle);
            return val;
        }

        /// <summary>
        /// Gets the heel increment.
        /// </summary>
        [SFL("Heel Increment", "Δb'<sub>e</sub>", MeasurementType.Length, new UVL[0])]
        [LHV("ISO 10300-3:2014", "181")]
        public double PYDT => Increment(false);
        /// <summary>
        /// Gets the increment in the large end of the tooth. This is related to the toe increment, heel increment and effective face width.
        /// </summary>
        [SFL("Toe Increment Δb<sub>i</sub>", "Δb<sub>e</sub>", MeasurementType.Length, new UVL[0])]
        [LHV("ISO 10300-3:2014", "182a-182c")]
        public double NYDT
        {
            get
            {
                // Each of NYDT and OYDT is zero when its own increment is not positive. When only
                // one increment is positive, that side takes the whole leftover width (FaceWidth -
                // XYDT) / cos α.
                if (AYDT > 0)
                {
                    if (PYDT > 0)
                        return AYDT;
                    else
                        return (FaceWidth - XYDT) / Math.Cos(PressureAngle);
                }
                else
                    return 0;
            }
        }
        /// <summary>
        /// Gets the heel increment.
        /// </summary>
        [LHV("ISO 10300-3:2014", "182d-182e")]
        [SFL("Heel Increment Δb<sub>e</sub>", "Δb<sub>e</sub>", MeasurementType.Length, new UVL[0])]
        public double OYDT
        {
            get
            {
                if (PYDT > 0)
                {
                    if (AYDT > 0)
                        return PYDT;
                    else
                        return (FaceWidth - XYDT) / Math.Cos(PressureAngle);
                }
                else
                    return 0;
            }
        }
        /// <summary>
        /// Gets the effective face width.
        /// </summary>
        [SFL("Effective Face Width", "b<sub>ce</sub>", MeasurementType.Length, new UVL[0])]
        [LHV("ISO 10300-3:2014", "183")]
        public double UVGT
        {
            get
            {
                // The load height h_N is relative: in metres h_N m_mn. When both increments are zero
                // the Atan2 terms vanish and the effective width equals XYDT.
                double mt = LEV * AWDT;
                double bce = mt * Math.Cos(PressureAngle) *
                    (Math.Atan2(NYDT, mt) + Math.Atan2(OYDT, mt))
                    + XYDT;
                return bce;
            }

        }
        /// <summary>
        /// The root stress adjustment factor.
        /// </summary>
        [LHV("ISO 10300-3:2014", "184")]
        [SFL("Root Stress Adjustment Factor", "Y<sub>A</sub>", MeasurementType.Ratio, new UVL[0])]
        public double VYDT => 1.075;
        /// <summary>
        /// The relative surface condition factor.
        /// </summary>
        [SFL("Relative Surface Condition Factor for Method B2", "Y<sub>RrelT-B2</sub>", MeasurementType.Ratio, new UVL[0])]
        [LHV("ISO 10300-3:2014", "185")]
        public double LYDT
        {
            get
            {
                // Surface roughness at or below 16e-6 gives a factor of 1. Anything rougher gives
                // 0.9.
                if (IKGT.VKDT <= 16e-6)
                    return 1;
                else
                    return 0.9;
            }
        }
        /// <summary>
        /// The relative notch sensitivity factor.
        /// </summary>
        [SFL("Relative Notch Sensitivity Factor", "Y<sub>δ,relT-B2</sub>", MeasurementType.Ratio, new UVL[0])]
        [LHV("ISO 10300-3:2014", "186")]
        public double WYDT
        {
            get
            {
                double temp = BEV / QYDT;
                // A BEV to fillet-radius ratio below 1.5 gives 0.95; otherwise the factor is 1.
                if (temp < 1.5)
                    return 0.95;
                else
                    return 1;
            }
        }
        /// <summary>
        /// Computes the geometry factor.
        /// </summary>
        double ComputeGeometryFactor()
        {
            double ratio = QWDT.AKDT;
            // The evaluation order is left to right, so each division applies to the whole running
            // product. A zero CWDT, FaceWidth or module makes the result infinite or NaN.
            double gf = WEV / (RYDT * ratio * DKDT) * YEV / CWDT * UVGT / FaceWidth * ShaftAngle / OuterTransverseModule;
            return gf;
        }
    }
}

/*
 * Describes a cylindrical gear's basic rack cutter as factors of the gear's normal module:
 * addendum, dedendum, edge radius, residual fillet undercut, protuberance and tip chamfer. These
 * factors are turned into diameters, fillet curves, flank shapes and status checks by reading the
 * gear held in RIV. Derived values such as the maximum edge radius, the undercut and the fillet
 * are computed lazily through Cache.LT under string keys, with the gear as the cache lock owner.
 * Subclasses supply the raw fillet curve and the undercut and limit functions. updateStatus runs
 * the undercut, root-space, edge-radius and chamfer checks in that order and stops at the first
 * one that returns false. Solver routines find a dedendum or root diameter by repeatedly writing
 * HBHT inside residual callbacks.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Linq.Expressions;
using System.Xml;
using CALLEMEX.Geometry.TwoD;
using CALLEMEX.Gears;
using CALLEMEX.Gears.GearDesigns.Cylindrical;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Materials;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility;
using CALLEMEX.Utility.ModelValidation;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.Translation;
using CALLEMEX.Utility.UnitsAndMeasurements;

namespace CALLEMEX
{
    /// <summary>
    /// Rack cutter settings tied to one gear, fixed at construction. Lengths are read from the gear
    /// through RIV, and most factors are multiplied by the gear module UBO to become lengths.
    /// </summary>
    [Description("Cylindrical Gear Abstract Rack")]
    public abstract class WSU : CallemexNotifiableObject, CUL, QUL
    {
        /// <summary>
        /// Display labels for the undercut quantities. The transverse-roll pair match the
        /// Description attributes on BDXT and YDXT.
        /// </summary>
        public const string JHE = "Rack Undercut Clearance";

        public const string QHE = "Undercut measured in transverse roll distance";

        public const string RHE = "Rack Undercut Clearance / Normal Module";

        public const string KHE = "Undercut measured in transverse roll distance as normal module ratio";

        /// <summary>
        /// Each field's BJV attribute gives its stored name, which can differ from the field name.
        /// For example, edgeRadiusFactor is stored as EdgeRadiusToNormalModuleFactor.
        /// </summary>
        [BJV("AutoEdgeRadius")]
        private bool autoEdgeRadius;

        [BJV("AutoDedendum")]
        private bool autoDedendum;

        /// <summary>
        /// Multiplied by UBO wherever it becomes a length, as in GFL's (HBHT.Value + ZYHT) * UBO
        /// cap. The default is one module of addendum.
        /// </summary>
        [BJV("CutterAddendumFactor")]
        private double cutterAddendumFactor = 1;

        /// <summary>
        /// A dedendum of 1.25 modules is the starting value. It is used only while HBHT is
        /// overridden, that is, while GDXT is false.
        /// </summary>
        [BJV("BasicRackDedendumFactor")]
        private double basicRackDedendumFactor = 1.25;

        /// <summary>
        /// Edge radius as a multiple of the module. KPV and XDXT multiply it by UBO, and ADXT clips
        /// it to the largest radius the rack geometry allows.
        /// </summary>
        [BJV("EdgeRadiusToNormalModuleFactor")]
        private double edgeRadiusFactor;

        [BJV("UseMaximumEdgeRadius")]
        private bool useMaximumEdgeRadius;

        /// <summary>
        /// Held as a length, not a factor: EDXT divides it by UBO. It is only returned through JCL
        /// when TFL is true and the specification is ResidualFilletUndercut.
        /// </summary>
        [BJV("ResidualFilletUndercut")]
        private double residualFilletUndercut;

        /// <summary>
        /// Height as a module factor; VPV multiplies it by UBO. The angle beside it is in radians,
        /// because it goes straight into Math.Sin and Math.Cos.
        /// </summary>
        [BJV("ProtuberanceHeightFactor")]
        private double protuberanceHeightFactor;

        [BJV("ProtuberanceAngle")]
        private double protuberanceAngle;

        /// <summary>
        /// Holds the diameter chamfer height XPFT and the chamfer angle APFT. VUXT replaces the
        /// whole object.
        /// </summary>
        [BJV("ChamferDefinition")]
        private DBU chamferDefinition = new DBU();

        [BJV("ProtuberanceSpecification")]
        private ProtuberanceSpecificationMethod protuberanceSpecification = ProtuberanceSpecificationMethod.ResidualFilletUndercut;

        /// <summary>
        /// Raw fillet curve that TrimFilletCurve trims and converts through UFL.XT.
        /// </summary>
        protected abstract GSM DFL { get; }

        protected abstract FRD UFL { get; }

        /// <summary>
        /// The gear that owns this rack. Module, pressure angle, thickness and diameter settings
        /// are all read from it.
        /// </summary>
        private readonly DZU rack;

        protected WSU(DZU P)
        {
            this.rack = P;

            // Sets the starting edge radius factor of 0.3 through the ADXT setter, so the auto
            // flag and the factor are written together by OYRG and a change is announced.
            ADXT = new Overridable<double>(0.3);
        }

        protected WSU(XmlElement P, DZU TT)
        {
            this.rack = TT;
            // Fills the BJV-tagged fields from the element. A zero or negative edge radius factor
            // afterwards is replaced by 0.3, the same value the other constructor uses.
            KUL.JT(this, P, null);

            if (edgeRadiusFactor <= 0)
            {
                edgeRadiusFactor = 0.3;
            }
        }

        /// <summary>
        /// Value along the fillet parameter. TrimFilletCurve compares its absolute value with a
        /// target angle when the index is 0, and inverts it when the index is 1.
        /// </summary>
        protected abstract double MFL(double P, int TT);

        /// <summary>
        /// Edge radius limit for a given value. RUXT uses it only when KUXT accepts it (not NaN and
        /// not negative).
        /// </summary>
        protected abstract double EFL(double P);

        /// <summary>
        /// Turns the diameter RIV.TLFT into the radius limit that CalculateAutoRootDiameter applies
        /// when UCJT is set.
        /// </summary>
        protected abstract double JFL(double P);

        public abstract YYD KFL(double P);

        /// <summary>
        /// Signed undercut in transverse roll distance, cached as TMXT. A negative result means the
        /// cutter undercuts the gear (GMXT).
        /// </summary>
        protected abstract double CFL();

        protected abstract double FFL();

        internal abstract double XFL();

        public abstract double ACL(ToleranceExtents P);

        /// <summary>
        /// Status texts raised by the checks below. The parameterised ones take the gear name,
        /// cutter type and minimum radius as their ParameterDescription attributes list.
        /// </summary>
        private static readonly TranslatableString0Parameters dedendumTooLarge = "The dedendum factor is too large, or the gear root diameter is too small.";

        [ParameterDescription("gear name")]
        private static readonly TranslatableString1Parameter rootSpaceTooNarrow = "The designed gear root space is too narrow, requiring a cutter with a narrow tip on {0}. Cutter life will be reduced. Check with the cutter supplier. Alternatively, decrease the basic rack dedendum or increase the root radius.";

        [ParameterDescription("cutter type", "gear name")]
        private static readonly TranslatableString2Parameters minimumEdgeRadiusNotSatisfied = "The minimum {0} edge radius of {1} cannot be satisfied. Try increasing the root diameter, increasing the {0} residual fillet undercut, or reducing the number of gear teeth.";

        [ParameterDescription("gear name", "cutter type string", "min edge radius")]
        private static readonly TranslatableString3Parameters edgeRadiusTooSmall = "The edge radius of {0}'s {1} is too small. The minimum allowed edge radius is {2}.";

        private static readonly TranslatableString0Parameters rootFormDiameterApproximated = "The Root Form Diameter could not be accurately calculated. This may be because the root is notched. In this case a detailed analysis of the rough and finish processes is required. The Root Form Diameter has been approximated. The Rating may not be valid.";

        private static readonly TranslatableString0Parameters cutterUndercutsGear = "Cutter undercuts gear.";

        private static readonly TranslatableString0Parameters cutterSeverelyUndercutsGear = "Cutter severely undercuts gear.";

        /// <summary>
        /// Fixed standard rack with preset edge radius, addendum and dedendum factors, built
        /// without a gear.
        /// </summary>
        [Description("Standard Rack")]
        public sealed class XSU : PDM
        {
            /// <summary>
            /// Profile A: edge radius 0.38, addendum 1.0, dedendum 1.25 and no fillet undercut. B
            /// and C differ only in edge radius, and D uses 0.39 and a deeper 1.4 dedendum.
            /// </summary>
            private static readonly XSU profileA = new XSU(0.38, 1.0, 1.25, 0);

            private static readonly XSU profileB = new XSU(0.3, 1.0, 1.25, 0);

            private static readonly XSU profileC = new XSU(0.25, 1.0, 1.25, 0);

            private static readonly XSU profileD = new XSU(0.39, 1.0, 1.4, 0);

            private XSU(double edgeRadius, double addendum, double dedendum, double filletUndercut)
                : base((DZU)null)
            {
                // Writes the base fields directly instead of through setters, so building the
                // shared instances raises no change notifications and runs no setter validation.
                cutterAddendumFactor = addendum;
                edgeRadiusFactor = edgeRadius;
                basicRackDedendumFactor = dedendum;
                residualFilletUndercut = filletUndercut;
                this.protuberanceSpecification = ProtuberanceSpecificationMethod.ResidualFilletUndercut;
                this.protuberanceHeightFactor = 0;
                this.protuberanceAngle = 0;
            }

            /// <summary>
            /// Returns the same shared instance on every call for a given profile, so anything
            /// written to it is seen by all callers. Custom throws InvalidEnumArgumentException,
            /// and any other unlisted value throws through JMV.EG.
            /// </summary>
            public static XSU MHW(BasicRackProfiles P)
            {
                switch (P)
                {
                    case BasicRackProfiles.ISO53ProfileA: return profileA;

                    case BasicRackProfiles.ISO53ProfileB: return profileB;

                    case BasicRackProfiles.ISO53ProfileC: return profileC;

                    case BasicRackProfiles.ISO53ProfileD: return profileD;

                    case BasicRackProfiles.Custom: throw new InvalidEnumArgumentException("Custom Rack Profile type not supported.");

                    default: throw JMV.EG(P);
                }
            }

            public override bool Equals(object obj)
            {
                // Accepts any PDM, not just another XSU.
                PDM other = obj as PDM;
                if (other == null)
                {
                    return false;
                }
                else
                {
                    // Addendum and dedendum are compared after KWP.OG with 8. The other doubles
                    // are compared exactly. autoEdgeRadius, useMaximumEdgeRadius and the chamfer
                    // take no part in equality.
                    bool sameAddendum = KWP.OG(other.cutterAddendumFactor, 8) == KWP.OG(cutterAddendumFactor, 8);
                    bool sameEdgeRadius = other.edgeRadiusFactor == edgeRadiusFactor;
                    bool sameAutoDedendum = other.autoDedendum == autoDedendum;
                    bool sameDedendum = KWP.OG(other.basicRackDedendumFactor, 8) == KWP.OG(basicRackDedendumFactor, 8);
                    bool sameFilletUndercut = other.residualFilletUndercut == residualFilletUndercut;
                    bool sameSpecification = other.protuberanceSpecification == protuberanceSpecification;
                    bool sameProtuberanceHeight = other.protuberanceHeightFactor == protuberanceHeightFactor;
                    bool sameProtuberanceAngle = other.protuberanceAngle == protuberanceAngle;

                    return sameAddendum && sameEdgeRadius && sameAutoDedendum && sameDedendum && sameFilletUndercut && sameSpecification && sameProtuberanceHeight && sameProtuberanceAngle;
                }
            }

            public override int GetHashCode()
            {
                // Mixes only the addendum, edge radius and dedendum hashes, the first two passed
                // through KWP.GD with 8 and 16, and joins them with XOR.
                return KWP.GD(cutterAddendumFactor.GetHashCode(), 8) ^ KWP.GD(edgeRadiusFactor.GetHashCode(), 16) ^ basicRackDedendumFactor.GetHashCode();
            }

            protected override IEnumerable<Expression<GXL>> invalidReportableProperties
            {
                get
                {
                    foreach (Expression<GXL> property in base.invalidReportableProperties)
                    {
                        yield return property;
                    }

                    // On top of the base list, the QDXT button is reported invalid when RIV.AGY
                    // holds and WOL.CT(UVL.WorkInProgress) is false.
                    if (RIV.AGY && !WOL.CT(UVL.WorkInProgress))
                    {
                        yield return () => QDXT;
                    }
                }
            }
        }

        public override DynamicReportablePropertyCached CacheLockOwner
        {
            get
            {
                // Cached values on this rack share the owning gear's lock.
                return this.rack;
            }
        }

        [Description("Determines the addendum on the gear")]
        public double ZYHT
        {
            get
            {
                // A tip diameter set on the gear takes precedence. The addendum is then derived
                // from it through VDXT, and the stored factor is ignored.
                double? tipDiameter = RIV.SOFT;
                if (tipDiameter.HasValue)
                {
                    return VDXT(tipDiameter.Value, this.RFL);
                }
                return cutterAddendumFactor;
            }

            set
            {
                // Values rejected by XBP.SU throw before the field changes.
                if (XBP.SU(value))
                {
                    throw new ArgumentException("Invalid value");
                }
                cutterAddendumFactor = value;
                onPropertyChanged();
            }
        }

        public bool GDXT
        {
            get
            {
                // Reads as automatic whenever the gear's UVFT is set, whatever the local flag
                // holds. Setting it false therefore has no visible effect while UVFT is true.
                return RIV.UVFT || autoDedendum;
            }
            set
            {
                autoDedendum = value;
                onPropertyChanged();
            }
        }

        [Description("Determines the dedendum on the gear (gear root diameter)")]
        public Overridable<double> HBHT
        {
            get
            {
                // Overridden exactly when dedendum is not automatic. In auto mode the calculated
                // value comes from the gear's root diameter, and OverrideValue still carries the
                // stored factor.
                Overridable<double> dedendum = new Overridable<double> { CalculatedString = "Auto", Overridden = !GDXT, OverrideValue = basicRackDedendumFactor };
                if (GDXT)
                {
                    dedendum.SetCalculatedValue(CalculateAutoDedendum());
                }
                return dedendum;
            }

            set
            {
                // Only an overridden value is validated, because an automatic one carries no user
                // number.
                if (value.Overridden)
                {
                    if (XBP.SU(value.Value))
                    {
                        throw new ArgumentException("Invalid value");
                    }
                }
                // OYRG writes both the auto flag and the factor. A change is announced only when
                // it reports that something changed.
                if (value.OYRG(ref autoDedendum, ref basicRackDedendumFactor, true))
                {
                    onPropertyChanged();
                }
            }
        }

        private double CalculateAutoDedendum()
        {
            // A root diameter set on the gear wins. Otherwise the cached automatic one from the
            // mating gears is used. With neither available the factor falls back to 1.0.
            double? rootDiameter = RIV.RVFT ?? CachedAutoRootDiameter();
            if (rootDiameter == null)
            {
                return 1.0;
            }
            return FMXT(rootDiameter.Value);
        }

        private double? CachedAutoRootDiameter()
        {
            // Cached under "autoDedendum", although it holds a root diameter rather than a factor.
            return Cache.LT<double?>("autoDedendum", CalculateAutoRootDiameter);
        }

        [BPV]
        [Browsable(false)]
        public virtual double JCL
        {
            get
            {
                // The getter returns the cached computed undercut, not the field. It is 0 when TFL
                // is false and derived from protuberance height and angle in that mode, so a value
                // set here may not read back.
                return Cache.LT<double>("ResidualFilletUndercut", CalculateResidualFilletUndercut);
            }
            set
            {
                residualFilletUndercut = value;
                onPropertyChanged();
            }
        }

        [Browsable(false)]
        public double MDXT
        {
            get
            {
                // Adds the mean of RIV.LJET.WTXT to the undercut. The setter subtracts the same
                // mean, so set-then-get returns the value written.
                return JCL + RIV.LJET.WTXT.MeanAverage;
            }
            set
            {
                JCL = value - RIV.LJET.WTXT.MeanAverage;
            }
        }

        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (Expression<GXL> property in base.invalidReportableProperties)
                {
                    yield return property;
                }

                // Without TFL the rack has no undercut or protuberance, so all those properties
                // are flagged invalid.
                if (!TFL)
                {
                    yield return () => EDXT;
                    yield return () => JCL;
                    yield return () => JDXT;
                    yield return () => MDXT;
                    yield return () => QDXT;
                    yield return () => RPJT;
                    yield return () => ODXT;
                    yield return () => VPV;
                    yield return () => NDXT;
                }

                // In residual-undercut mode the protuberance angle, height and height factor have
                // no meaning. RPJT and ODXT read NaN there.
                if (NDXT == ProtuberanceSpecificationMethod.ResidualFilletUndercut)
                {
                    yield return () => RPJT;
                    yield return () => VPV;
                    yield return () => ODXT;
                }

                // The AGMA shaper result SUXT is only valid under the AGMA 2101-D04 rating method.
                if (PLG.LYY.MJUT != CylindricalGearRatingMethods.AGMA2101D04)
                {
                    yield return () => SUXT;
                }
            }
        }

        protected virtual bool TFL
        {
            get
            {
                // Subclasses return true to enable the residual fillet undercut. With false, JCL
                // is always 0.
                return false;
            }
        }

        [Browsable(false)]
        public double EDXT
        {
            get
            {
                // Undercut as a module ratio; for example, JCL 0.2 with UBO 2 gives 0.1. The
                // setter multiplies back.
                return JCL / UBO;
            }
            set
            {
                JCL = value * UBO;
            }
        }

        [Browsable(false)]
        public double JDXT
        {
            get
            {
                // Same ratio for MDXT, which includes the mean of RIV.LJET.WTXT.
                return MDXT / UBO;
            }
            set
            {
                MDXT = value * UBO;
            }
        }

        [Browsable(true)]
        [Description("Difference between rough cutter protuberance and finish stock on tooth flank. When calculating the gear geometry the assumption is made that the protuberance length and angle are such that the protuberance blade's straight edge does not cut any of the gear geometry. This means that the gear will contain no 'transition line' between fillet and involute flank.")]
        public FNV QDXT
        {
            get
            {
                // The lambda is run once for the initial text and also passed as DVQG, so the
                // button can format JCL again later.
                Func<string> formattedValue = () => SCV.SD.GEQG(JCL, true);
                return new FNV(this, formattedValue(), 400, 150, double.PositiveInfinity, double.PositiveInfinity)
                {
                    YXY = CommandType.Primary,
                    AVQG = 500,
                    IVQG = 500,
                    UVQG = FNV.ButtonVisibility.None,
                    DVQG = formattedValue
                };
            }
        }

        /// <summary>
        /// Static undercut from protuberance height P, protuberance angle TT, pressure angle GT and
        /// edge radius DT. For example, P 1, TT 5°, GT 20°, DT 0.3: main angle 15°, edgeOffset
        /// 0.3·(1−0.2588)=0.2224, length (1−0.2224)/0.9659=0.805, undercut
        /// 0.805·0.0872+0.3·0.0038≈0.0713.
        /// </summary>
        public static double RDXT(double P, double TT, double GT, double DT)
        {
            double mainAngle = GT - TT;
            double protuberance = TT;
            double edgeOffset = DT * (1 - Math.Sin(mainAngle));
            double length = (P - edgeOffset) / Math.Cos(mainAngle);
            double undercut = length * Math.Sin(protuberance) + DT * (1 - Math.Cos(protuberance));

            return undercut;
        }

        private double CalculateResidualFilletUndercutFromProtuberance(double height, double angle)
        {
            // The edge radius used is the smaller of the stored radius and the largest radius the
            // protuberance geometry allows.
            double edgeRadius = Math.Min(XDXT, CalculateMaximumEdgeRadiusWithProtuberance(height, angle));
            double undercut = RDXT(height, angle, JBO, edgeRadius);

            // The mean of RIV.LJET.WTXT is removed so the result is comparable with JCL, and
            // negative results become 0.
            return Math.Max(undercut - RIV.LJET.WTXT.MeanAverage, 0);
        }

        /// <summary>
        /// Inverts RDXT: given a target undercut, returns the protuberance height that produces it
        /// with the current KPV and RPJT. The mean of RIV.LJET.WTXT is added back first. Outside
        /// protuberance mode RPJT is NaN, so the result is NaN.
        /// </summary>
        private double CalculateProtuberanceHeight(double undercut)
        {
            double edgeRadius = KPV;
            double pressureAngle = JBO;
            double mainAngle = pressureAngle - RPJT;
            double protuberance = RPJT;
            double length = (undercut + RIV.LJET.WTXT.MeanAverage - edgeRadius * (1 - Math.Cos(protuberance))) / Math.Sin(protuberance);
            double edgeOffset = edgeRadius * (1 - Math.Sin(mainAngle));
            double height = length * Math.Cos(mainAngle) + edgeOffset;

            return height;
        }

        public double FDXT
        {
            get
            {
                // Raw stored factor, unaffected by the auto or maximum edge radius modes.
                return edgeRadiusFactor;
            }
        }

        public double XDXT
        {
            get
            {
                // Raw factor times module. Unlike KPV it ignores the auto and maximum modes and
                // the ADXT clipping.
                return edgeRadiusFactor * RIV.UBO;
            }
        }

        [Description("The edge radius is equal to the factor multiplied by the normal module. This property is limited to the maximum possible value.")]
        public Overridable<double> ADXT
        {
            get
            {
                // Upper bound as a factor. For example, WDXT 0.5 with UBO 2 gives 0.25, so a
                // stored 0.3 is reported as 0.25 while the field keeps 0.3.
                double maximumFactor = WDXT / RIV.UBO;
                // Maximum mode takes precedence over both auto and override, and returns a
                // non-overridden calculated value labelled "Maximum Edge Radius".
                if (UCJT)
                {
                    Overridable<double> result = new Overridable<double>();
                    result.SetCalculatedValue(maximumFactor, "Maximum Edge Radius");
                    return result;
                }
                else
                {
                    Overridable<double> result = new Overridable<double>
                    {
                        CalculatedString = "Auto",
                        Overridden = !IDXT,
                        OverrideValue = Math.Min(maximumFactor, edgeRadiusFactor)
                    };
                    if (IDXT)
                    {
                        // Auto mode takes the gear's SVFT as the factor.
                        result.SetCalculatedValue(RIV.SVFT);
                    }
                    return result;
                }
            }

            set
            {
                // Only overridden values must be positive. Automatic ones pass through.
                if (value.Overridden && value.OverrideValue <= 0)
                {
                    throw new ArgumentException("Edge Radius must be greater than zero.");
                }
                if (value.OYRG(ref autoEdgeRadius, ref edgeRadiusFactor, true))
                {
                    onPropertyChanged();
                }
            }
        }

        [SFL("Use Maximum Edge Radius?")]
        public bool UCJT
        {
            get
            {
                return this.useMaximumEdgeRadius;
            }
            set
            {
                this.useMaximumEdgeRadius = value;
                onPropertyChanged();
            }
        }

        public bool IDXT
        {
            get
            {
                return autoEdgeRadius;
            }
            set
            {
                autoEdgeRadius = value;
                onPropertyChanged();
            }
        }

        public bool PDXT
        {
            get
            {
                // True only in height-and-angle mode.
                return NDXT == ProtuberanceSpecificationMethod.ProtuberanceHeightAndAngle;
            }
        }

        [Description("The difference between the main blade pressure angle and the protuberance blade pressure angle.")]
        [Browsable(false)]
        public double RPJT
        {
            get
            {
                // NaN, not the stored angle, outside height-and-angle mode. Trigonometry on it
                // then yields NaN instead of a misleading number.
                if (!PDXT)
                {
                    return double.NaN;
                }

                return this.protuberanceAngle;
            }
            set
            {
                // Notifies only on a real change, unlike ZYHT and JCL, which notify on every set.
                if (this.protuberanceAngle != value)
                {
                    this.protuberanceAngle = value;
                    onPropertyChanged();
                }
            }
        }

        [Description("When protuberance height and angle are entered residual fillet undercut is calculated. In all cases, when calculating the gear geometry the assumption is made that the protuberance length and angle are such that the protuberance blade's straight edge does not cut any of the gear geometry. This means that the gear will contain no 'transition line' between fillet and involute flank.")]
        public ProtuberanceSpecificationMethod NDXT
        {
            get
            {
                return this.protuberanceSpecification;
            }
            set
            {
                if (this.protuberanceSpecification != value)
                {
                    this.protuberanceSpecification = value;
                    onPropertyChanged();
                }
            }
        }

        [FVV]
        [SFL("Status")]
        public HAL MPFT
        {
            get
            {
                return Status;
            }
        }

        [Description("The calculated residual fillet undercut depends on the edge radius as well as the protuberance height and angle.")]
        [Browsable(false)]
        public double ODXT
        {
            get
            {
                // Same NaN convention as RPJT.
                if (!PDXT)
                {
                    return double.NaN;
                }

                return this.protuberanceHeightFactor;
            }
            set
            {
                if (this.protuberanceHeightFactor != value)
                {
                    this.protuberanceHeightFactor = value;
                    onPropertyChanged();
                }
            }
        }

        [SFL("Protuberance Height", MeasurementType.Length)]
        [Description("The calculated residual fillet undercut depends on the edge radius as well as the protuberance height and angle.")]
        [Browsable(false)]
        public double VPV
        {
            get
            {
                // Protuberance height as a length, the stored factor times UBO.
                return ODXT * UBO;
            }
            set
            {
                ODXT = value / UBO;
            }
        }

        internal double VDXT(double P)
        {
            // Uses RFL as the subtracted term, matching how NUQT builds the tip diameter from
            // ZYHT.
            return VDXT(P, this.RFL);
        }

        protected override IEnumerable<Expression<GXL>> readOnlyProperties
        {
            get
            {
                foreach (Expression<GXL> property in base.readOnlyProperties)
                {
                    yield return property;
                }

                // The addendum is locked when the gear's DVFT holds.
                if (RIV.DVFT)
                {
                    yield return () => ZYHT;
                }

                // The dedendum is locked while the gear's UVFT forces GDXT to automatic.
                if (RIV.UVFT)
                {
                    yield return () => HBHT;
                }

                if (IDXT)
                {
                    yield return () => KPV;
                }

                if (UCJT)
                {
                    yield return () => KPV;
                    yield return () => ADXT;
                }

                // In protuberance mode the undercut is computed from height and angle, so all four
                // undercut views become read-only.
                if (NDXT != ProtuberanceSpecificationMethod.ResidualFilletUndercut)
                {
                    yield return () => JCL;
                    yield return () => EDXT;
                    yield return () => MDXT;
                    yield return () => JDXT;
                }
            }
        }

        protected override void updateStatus(HAL status)
        {
            // Checks run in order, and each returning false stops the rest. CheckRootSpace returns
            // true on every path and the CheckChamfer result is ignored, so only LDXT and DUXT can
            // cut the sequence short before ELU.TT.
            status.KZRG = RIV.BBRT;
            if (!LDXT(status))
            {
                return;
            }
            if (!CheckRootSpace(status))
            {
                return;
            }
            if (!DUXT(status))
            {
                return;
            }
            CheckChamfer(status);
            ELU.TT(this, status, StatusItemSeverity.Alert);
        }

        public bool LDXT(HAL P)
        {
            // Internal gears skip both undercut checks.
            if (!RIV.AGY)
            {
                // Checks JCL against the gear module with factor 10. On failure it attaches a fix
                // to lower the undercut and stops.
                ISV<WSU, double> check = PXL.P<WSU, double>(P, this, x => x.JCL);
                if (check.IT<double>(x => x.RIV.UBO, 10, 0))
                {
                    check.QT.YBRG = SuggestReducedResidualFilletUndercut;
                    return false;
                }
                check = PXL.P<WSU, double>(P, this, x => x.JCL);
                // Second check of JCL against zero. Its fix sets it to zero when possible.
                if (check.NT(0, 0))
                {
                    check.QT.YBRG = SuggestZeroResidualFilletUndercut;
                    return false;
                }
            }
            return true;
        }

        public double WDXT
        {
            get
            {
                // Cached largest edge radius the rack can take. ADXT, DUXT, RUXT and the solvers
                // compare against it.
                return Cache.LT<double>("MaxPossibleCutterEdgeRadius", GFL);
            }
        }

        [Description("Undercut measured in transverse roll distance as normal module ratio")]
        public double YDXT
        {
            get
            {
                // Undercut roll distance as a module ratio.
                return TMXT / UBO;
            }
        }

        [Description("Undercut measured in transverse roll distance")]
        public double BDXT
        {
            get
            {
                return TMXT;
            }
        }

        protected virtual double GFL()
        {
            // With a protuberance the limit comes from the protuberance blade geometry instead.
            if (PDXT)
            {
                return CalculateMaximumEdgeRadiusWithProtuberance(ODXT * UBO, RPJT);
            }
            // Mid-band thickness: EOXT plus half the band width GZTT. The same expression is used
            // wherever the nominal thickness is needed.
            double thickness = RIV.JSFT.WTXT.EOXT.Value + RIV.JSFT.WTXT.GZTT.Value / 2;
            // The bracket equals RMXT() plus half the thickness, that is half of TUXT, and is
            // scaled by tan((π/2+α)/2). For example, α 20°, dedendum 1.25, module 2, no undercut
            // or thickness: (0.7854−0.455)·2=0.6608, times tan 55°=1.428, gives 0.944.
            double edgeRadius = ((Math.PI / 4.0 - HBHT.Value * Math.Tan(JBO)) * RIV.UBO + JCL / Math.Cos(JBO) + thickness / 2) * Math.Tan((Math.PI / 2 + JBO) / 2);
            // Capped at the full rack depth (dedendum plus addendum) in module units, and kept at
            // least 1e-6 so it stays positive.
            return Math.Max(1e-06, Math.Min(edgeRadius, (HBHT.Value + ZYHT) * UBO));
        }

        private double CalculateMaximumEdgeRadiusWithProtuberance(double height, double angle)
        {
            double mainAngle = JBO - angle;
            // Flat tip length of the rack when the lower part of the flank, of the given height,
            // leans at the main angle instead of the pressure angle.
            double flatLength = (Math.PI / 4.0 - (HBHT.Value - height) * Math.Tan(JBO) - height * Math.Tan(mainAngle)) * RIV.UBO;
            double flankLimit = (flatLength + height * Math.Tan(mainAngle)) / Math.Cos(mainAngle);
            double tipLimit = flatLength * Math.Tan(mainAngle / 2 + Math.PI / 4);

            // The edge radius must fit both the flank and the flat tip, so the smaller of the two
            // limits wins.
            return Math.Min(flankLimit, tipLimit);
        }

        /// <summary>
        /// Inverts TUXT: returns the dedendum factor at which the pointed tip thickness equals P.
        /// It solves 2·((π/4−h·tanα)·m + JCL/cosα + t/2) = P for h.
        /// </summary>
        public double SDXT(double P)
        {
            double thickness = RIV.JSFT.WTXT.EOXT.Value + RIV.JSFT.WTXT.GZTT.Value / 2;
            double dedendum = (Math.PI / 4.0 - ((P - thickness) / 2 - JCL / Math.Cos(JBO)) / RIV.UBO) / Math.Tan(JBO);

            return dedendum;
        }

        private bool CheckRootSpace(HAL status)
        {
            // Compared with the gear's minimum tip thickness for this module.
            double tipThickness = TUXT;
            double minimumThickness = RIV.QTGT.VMFT.TJXT(UBO);

            if (tipThickness < minimumThickness)
            {
                // The suggested dedendum aims 1 % above the minimum thickness, so applying it
                // clears the check.
                double suggestedDedendum = SDXT(minimumThickness * 1.01);
                WXL message = PXL.JT(status, (ITranslatableString1Parameter)rootSpaceTooNarrow, RIV.Name);
                // A fix is offered only when the dedendum is user-controlled. Automatic dedendum
                // gets the message alone.
                if (!GDXT)
                {
                    if (RIV.UVFT)
                    {
                        double suggestedRootDiameter = RIV.ZBV * CGM.P(RIV.YDL, RIV.UBO, RIV.JSFT.WNJT.JOXT.Value, suggestedDedendum);
                        message.YBRG =
                            () => new[] { PropertyFixes.Create(RIV, x => x.CWHT, new Overridable<double>(suggestedRootDiameter)) };
                    }
                    else
                    {
                        message.YBRG =
                            () => new[] { PropertyFixes.Create(this, x => x.HBHT, new Overridable<double>(suggestedDedendum)) };
                    }
                }
            }
            // Returns true even after raising the message, so the status sequence continues to
            // DUXT.
            return true;
        }

        /// <summary>
        ///  The thickness of the pointed tip of the rack at middle of the thickness tolerance band, not taking into account edge radii. Does take into account protuberance due to residual fillet undercut.
        /// </summary>
        [Description("The thickness of the pointed tip of the rack at middle of the thickness tolerance band, not taking into account edge radii. Does take into account protuberance due to residual fillet undercut.")]
        public double TUXT
        {
            get
            {
                // Uses the same mid-band thickness as GFL. For example, RMXT 0.6608 with zero
                // thickness gives a tip thickness of 1.3216.
                double thickness = RIV.JSFT.WTXT.EOXT.Value + RIV.JSFT.WTXT.GZTT.Value / 2;

                return 2 * (RMXT() + thickness / 2);
            }
        }

        public double GUXT
        {
            get
            {
                // Tip thickness as a module ratio.
                return TUXT / UBO;
            }
        }

        public bool DUXT(HAL P)
        {
            // Stops further checks when no positive maximum edge radius exists. GFL's plain path
            // never goes below 1e-6, so this arises from the protuberance limit or an override.
            if (WDXT <= 0 && this is PDM)
            {
                PXL.ET(P, (ITranslatableString0Parameters)dedendumTooLarge);
                return false;
            }

            // The minimum edge radius comes from the gear's QTGT.VMFT settings, floored at 0.
            double minimumEdgeRadius = Math.Max(0, RIV.QTGT.VMFT.WEXT<WSU>(x => x.KPV));
            // A minimum above the achievable maximum cannot be fixed by changing the radius, so no
            // fix is offered.
            if (minimumEdgeRadius > WDXT)
            {
                PXL.JT(P, (ITranslatableString2Parameters)minimumEdgeRadiusNotSatisfied, RIV.NYFT, RIV.Name);
            }
            else if (minimumEdgeRadius > KPV)
            {
                WXL message = PXL.JT(P, (ITranslatableString3Parameters)edgeRadiusTooSmall, RIV.Name, RIV.NYFT, SCV.SD.GEQG(minimumEdgeRadius, true));
                message.YBRG =
                    () => new[] { PropertyFixes.Create(this, x => x.KPV, minimumEdgeRadius) };
            }

            // Checks KPV against WDXT with tolerance 1e-9. On failure the fix restores the
            // automatic radius RIV.SVFT·UBO, and the sequence stops.
            ISV<WSU, double> check = PXL.TT<WSU, double>(P, this, x => x.KPV);
            if (check.AT<double>(x => x.WDXT, 1e-09))
            {
                check.QT.YBRG =
                    () => new[] { PropertyFixes.Create(this, x => x.KPV, RIV.SVFT * UBO) };
                return false;
            }
            return true;
        }

        public double UBO
        {
            get
            {
                return RIV.UBO;
            }
        }

        public double JBO
        {
            get
            {
                return RIV.JBO;
            }
        }

        public double DVGT
        {
            get
            {
                return RIV.DVGT;
            }
        }

        private GSM TrimFilletCurve()
        {
            GSM fillet = DFL;
            // fillet.AD gives a parameter limit within the range. NaN keeps the whole curve;
            // otherwise the curve is cut near that limit through AOM.MT.
            double limit = fillet.AD(fillet.TRange);
            if (double.IsNaN(limit))
            {
                limit = fillet.TRange.Max;
            }
            else
            {
                fillet = fillet.VJ(AOM.MT(limit, fillet.TRange, t => fillet.UK.PG(t)), false);
            }
            DoubleRange range = new DoubleRange(fillet.TRange.Min, limit);
            object[] arguments = new object[1];
            CRN function;
            // External gears look for the parameter where the fillet angle reaches a target.
            // Internal gears look for where 1/MFL(t,1) vanishes.
            if (!RIV.AGY)
            {
                // Ratio of root to tip diameter. When it is at most 1, the target is acos(ratio)
                // plus the angle at the start of the fillet; for example, 0.9 gives acos 0.451 rad
                // plus that start angle. Otherwise it stays π/2.
                double ratio = OUQT / NUQT;
                double angle = Math.PI / 2;
                if (ratio <= 1)
                {
                    angle = Math.Acos(ratio) + Math.Abs(MFL(fillet.TRange.Min, 0));
                }
                arguments[0] = angle;
                function = FilletAngleDifference;
            }
            else
            {
                function = (t, args) => 1.0 / MFL(t, (int)args[0]);
                arguments[0] = 1;
            }
            // Root search over the fillet range with Akima interpolation and 1e-9 tolerances.
            IRN solver = new IRN(function, range, 1e-09, 1e-09, arguments) { FM = InterpolationMethods.Akima };
            UZP solution = solver.CU();
            // A solution counts only when its residual ROA is within 1e-3 of zero. Otherwise the
            // fillet is left as computed above.
            double root = XBP.WG(solution.ROA, 0, 1e-3) ? solution.QOA : double.NaN;
            if (!double.IsNaN(root))
            {
                DoubleRange trimmed = new DoubleRange(range.Min, Math.Min(range.Max, root));
                if (!RIV.AGY)
                {
                    // External gears refine the end of the kept part near the root through AOM.MT
                    // on the negated function.
                    trimmed = AOM.MT(root, trimmed, t => -function(t, arguments));
                }
                // The kept pieces are cut from the original DFL curve, not from the curve trimmed
                // above.
                IEnumerable<GSM> pieces = VUV.RT(DFL.VJ(trimmed, false));
                if (RIV.AGY)
                {
                    // Internal gears also keep the part beyond the root, when it is longer than
                    // 1e-10.
                    trimmed = DoubleRange.CreateRangeExplicit(root, range.Max);
                    if (trimmed.IsValidAndNonZero(1e-10))
                    {
                        pieces = VUV.XT(pieces, new[] { DFL.VJ(trimmed, false) });
                    }
                }
                fillet = ESM.P(pieces);
                // Restores DFL's GR on the joined curve.
                fillet.GR = DFL.GR;
            }

            return
                ESM.P(fillet.UU.SelectMany(segment => KTE.AN(segment, UFL.XT, null))).KK();
        }

        // Minus the slope of the cutter tip, so that y times it less x (PDM's profile offset) is the move that brings
        // the tip point's normal through the pitch point (it was the slope, and the fillet was cut off the involute).
        protected DGE XTDT
        {
            get
            {
                return DGE.TG(DGE.DG(-1.0, DFL.DU(1)));
            }
        }

        public override string Name
        {
            get
            {
                // The rack takes its name from its gear, so status messages name the gear.
                return RIV.Name;
            }
        }

        private double FilletAngleDifference(double parameter, params object[] arguments)
        {
            double target = (double)arguments[0];
            // Zero where the fillet angle's magnitude equals the target.
            return Math.Abs(MFL(parameter, 0)) - Math.Abs(target);
        }

        public double EUXT
        {
            get
            {
                // When the cutter undercuts, the value comes from the transverse fillet instead of
                // JCL.
                if (GMXT)
                {
                    return Cache.LT<double>("CalculateNormalGearFilletUndercut", CalculateNormalGearFilletUndercut);
                }
                return JCL;
            }
        }

        public (List<double>, bool, bool) JUXT()
        {
            // Fixed order: edge radius, addendum, dedendum, undercut, protuberance height,
            // protuberance angle. QUXT reads them back by the same indices. The edge radius modes
            // and the chamfer are not captured.
            List<double> values = new List<double>(6);
            values.Add(edgeRadiusFactor);
            values.Add(cutterAddendumFactor);
            values.Add(basicRackDedendumFactor);
            values.Add(residualFilletUndercut);
            values.Add(protuberanceHeightFactor);
            values.Add(protuberanceAngle);
            return (values, PDXT, this.autoDedendum);
        }

        /// <summary>
        /// Needs a list of at least six values in JUXT's order. Fields are written directly, the
        /// specification goes through NDXT (notifying if it changed), and one change notification
        /// follows at the end.
        /// </summary>
        public void QUXT((List<double>, bool, bool) P)
        {
            List<double> values = P.Item1;
            edgeRadiusFactor = values[0];
            cutterAddendumFactor = values[1];
            basicRackDedendumFactor = values[2];
            residualFilletUndercut = values[3];
            protuberanceHeightFactor = values[4];
            protuberanceAngle = values[5];
            NDXT = P.Item2 ? ProtuberanceSpecificationMethod.ProtuberanceHeightAndAngle : ProtuberanceSpecificationMethod.ResidualFilletUndercut;
            autoDedendum = P.Item3;
            onPropertyChanged();
        }

        internal double RUXT(double P)
        {
            // EFL narrows the limit only when KUXT accepts it.
            double limit = double.PositiveInfinity;
            if (KUXT(P))
            {
                limit = EFL(P);
            }

            // Scaled by 0.9999 to stay just under the maximum. For example, WDXT 0.5, EFL 0.4 and
            // UBO 2 give 0.9999·0.4/2=0.19998.
            return 0.9999 * Math.Min(WDXT, limit) / UBO;
        }

        internal bool KUXT(double P)
        {
            double limit = EFL(P);
            // NaN is excluded first, because !(NaN < 0) is true.
            return !double.IsNaN(limit) && !(limit < 0.0);
        }

        public bool CUXT(double P)
        {
            // Undercut that goes with edge radius P, from the tip width needed by the radius, the
            // circular pitch πm, the thickness VMXT and the depth between YDL and the root
            // diameter.
            double undercut = (P * (2 * Math.Tan((Math.PI / 2 - JBO) / 2)) - (Math.PI * UBO - VMXT - (RIV.YDL - OUQT) * Math.Tan(JBO))) * Math.Cos(JBO) / 2;
            // Accepts only results from 0 to 0.1 module. Outside that range JCL is left unchanged
            // and false is returned.
            if (undercut > 0.1 * UBO || undercut < 0)
            {
                return false;
            }

            JCL = undercut;
            return true;
        }

        private double EdgeRadiusResidual(double rootDiameter, params object[] arguments)
        {
            double targetEdgeRadius = (double)arguments[0];

            // Has a side effect: each evaluation sets the dedendum from the trial root diameter.
            // The rack is therefore left at the last diameter the solver tried.
            HBHT = new Overridable<double>(FMXT(rootDiameter));
            // The 1.00001 factor places the root where the maximum radius just exceeds the target.
            return WDXT - 1.00001 * targetEdgeRadius;
        }

        public void XUXT(double P)
        {
            // Starts by setting the radius to the current maximum.
            double maximumEdgeRadius = WDXT;
            KPV = maximumEdgeRadius;
            double rootDiameter = OUQT;
            if (maximumEdgeRadius < P)
            {
                CRN function = EdgeRadiusResidual;
                // Brackets the root diameter between half and the full current value, starting
                // from the current value. With no bracket, the dedendum is left unchanged and the
                // radius stays at the earlier maximum.
                DoubleRange bracket = XBP.RD(function, rootDiameter, new DoubleRange(rootDiameter * 0.5, rootDiameter), P);
                if (bracket == null)
                {
                    return;
                }
                XBP.OD(function, bracket, 1e-8, P);
            }
            // Reapplies the radius at the new maximum reached with the solved dedendum.
            KPV = WDXT;
        }

        private double TipThicknessResidual(double dedendum, params object[] arguments)
        {
            HBHT = new Overridable<double>(dedendum);

            double thickness = RIV.JSFT.WTXT.EOXT.Value + RIV.JSFT.WTXT.GZTT.Value / 2;
            double referenceThickness = RIV.JSFT.WTXT.EOXT.Value + RIV.JSFT.WTXT.GZTT.Value / 2;

            // Has the same sign as RMXT() plus half the thickness, so its only root is where the
            // pointed tip thickness TUXT reaches zero.
            return RMXT() + thickness / 2 - 1e-3 * Math.Abs(RMXT() + referenceThickness / 2);
        }

        public void IUXT()
        {
            double dedendum = HBHT.Value;
            double thickness = RIV.JSFT.WTXT.EOXT.Value + RIV.JSFT.WTXT.GZTT.Value / 2;
            // Solves only when the pointed tip has negative thickness, searching dedendum factors
            // from 0.5 to 1.5 times the current one.
            if (RMXT() + thickness / 2 < 0)
            {
                CRN function = TipThicknessResidual;
                DoubleRange bracket = XBP.RD(function, dedendum, new DoubleRange(dedendum * 0.5, dedendum * 1.5));
                dedendum = XBP.OD(function, bracket, 1e-8);
            }
            // Written back in every case, including when no solve ran.
            HBHT = new Overridable<double>(dedendum);
        }

        private double UndercutResidual(double rootDiameter, params object[] arguments)
        {
            double targetUndercut = (double)arguments[0];

            HBHT = new Overridable<double>(FMXT(rootDiameter));
            // The edge radius is kept at its maximum for each trial, so the undercut is measured
            // at the largest radius.
            KPV = WDXT;

            return TMXT - 1.00001 * targetUndercut;
        }

        public void NUXT(double P)
        {
            double rootDiameter = OUQT;
            // Does nothing unless the cutter already undercuts the gear.
            if (GMXT)
            {
                // Searches root diameters from 0.1 to 2 times the current one. A missing bracket
                // throws instead of returning quietly.
                DoubleRange bracket = XBP.RD(UndercutResidual, rootDiameter, new DoubleRange(rootDiameter * 0.1, 2 * rootDiameter), P);
                if (bracket == null)
                {
                    throw new GearDesignException("Attempt to set root diameter for no undercut failed");
                }
                XBP.OD(UndercutResidual, bracket, 1e-8, P);
            }
        }

        public double LOV
        {
            get
            {
                // Keeps the sign of NUQT; callers take Math.Abs of it where they need a radius.
                return Cache.LT<double>("SignedTipFormDiameter", CalculateSignedTipFormDiameter);
            }
        }

        public bool OUXT
        {
            get
            {
                // A chamfer counts only when its angle is positive and its height lies strictly
                // inside BUXT.
                return APFT > 0 && BUXT.ContainsStrictly(XPFT);
            }
        }

        public void VUXT(DBU P)
        {
            // Copies both values into a new DBU, without the setters' range checks and without
            // notifying.
            chamferDefinition = new DBU { XPFT = P.XPFT, APFT = P.APFT };
        }

        [Description("Radial chamfer height (h<sub>k</sub>) divided by the normal module")]
        [Browsable(false)]
        public double LUXT
        {
            get
            {
                // Diameter height halved to a radial height, then divided by the module. For
                // example, XPFT 0.8 with UBO 2 gives 0.2.
                return XPFT / 2 / UBO;
            }
            set
            {
                XPFT = value * 2 * UBO;
            }
        }

        [Description("Radial Height of the tip corner chamfering or tip corner rounding, equal to the difference between tip and effective tip radii")]
        [Browsable(false)]
        public double WUXT
        {
            get
            {
                return XPFT / 2;
            }
            set
            {
                XPFT = value * 2;
            }
        }

        [Description("Diameter Height of the tip corner chamfering or tip corner rounding, which is twice the height on one tooth, and equal to the difference between tip and effective tip diameters")]
        public double XPFT
        {
            get
            {
                return chamferDefinition.XPFT;
            }
            set
            {
                if (chamferDefinition.XPFT != value)
                {
                    // BUXT starts at 1e-6, so it is widened to include 0, letting 0 mean no
                    // chamfer.
                    DoubleRange allowedRange = BUXT.ExpandedToInclude(0);
                    allowedRange.CheckRangeStrictly("Diameter Chamfer Height", value, MeasurementType.Length, "");
                    chamferDefinition.XPFT = value;
                    onPropertyChanged();
                }
            }
        }

        [Description("This is the angle of the blade from the vertical in the normal section.")]
        public double APFT
        {
            get
            {
                return chamferDefinition.APFT;
            }
            set
            {
                if (value != chamferDefinition.APFT)
                {
                    // The angle may be 0 or more, but must be below half of Math.PI. The message
                    // says "greater than 0", yet 0 itself is accepted.
                    if (value < 0 || value >= 0.5 * Math.PI)
                    {
                        throw new InvalidOperationException("Chamfer Angle must be greater than 0 and smaller than " + SCV.TT.TEQG(0.5 * Math.PI, true));
                    }
                    chamferDefinition.APFT = value;
                    onPropertyChanged();
                }
            }
        }

        public double HNFT
        {
            get
            {
                // Converts the normal-section angle to the transverse section through
                // cos(RIV.MBO). The two are equal when that cosine is 1, and the setter applies
                // the inverse.
                return Math.Atan(Math.Tan(APFT) / Math.Cos(RIV.MBO));
            }
            set
            {
                APFT = Math.Atan(Math.Tan(value) * Math.Cos(RIV.MBO));
            }
        }

        private bool CheckChamfer(HAL status)
        {
            // Only a chamfer height inside BUXT has its angle checked.
            if (BUXT.ContainsStrictly(XPFT))
            {
                // Ends the check when the APFT check against 0 passes.
                if (PXL.TT<WSU, double>(status, this, x => x.APFT).VT(0, 0))
                {
                    return true;
                }

                // Starts from the maximum angle at the tip form diameter LOV.
                double maximumAngle = CGM.KU(RIV, LOV);

                if (!RIV.AGY)
                {
                    // External gears further limit the angle using the involute functions at the
                    // tip and at the tip form diameter.
                    double tipInvolute = RIV.IWFT(NUQT) / NUQT;
                    double formInvolute = RIV.IWFT(LOV) / LOV;
                    double difference = formInvolute - tipInvolute;
                    double limit = XBP.CM(difference, NUQT / 2, LOV / 2);
                    maximumAngle = Math.Min(maximumAngle, limit - tipInvolute);
                }
                ISV<WSU, double> check = PXL.TT<WSU, double>(status, this, x => x.APFT);
                if (check.NT(CGM.QU(RIV, maximumAngle), 0))
                {
                    check.QT.YBRG =
                        () => new[] { PropertyFixes.Create(this, x => x.APFT, UnitConversions.ToRadians(Math.Ceiling(UnitConversions.ToDegrees(maximumAngle)))) };
                }
            }
            else if (APFT > 0)
            {
                // A positive angle with a height outside BUXT flags the height instead.
                KWP.UG(PXL.TT<WSU, double>(status, this, x => x.XPFT), BUXT);
                return true;
            }
            // Returns true on every path, and updateStatus ignores the result.
            return true;
        }

        public DoubleRange BUXT
        {
            get
            {
                // Chamfer heights must lie strictly between 1e-6 and the absolute difference
                // between NUQT and RIV.UYO.
                return new DoubleRange(1e-6, Math.Abs(NUQT - RIV.UYO));
            }
        }

        public double ZUXT
        {
            get
            {
                double minimumThickness = RIV.QTGT.VMFT.TJXT(UBO);
                // Same 1 % margin as CheckRootSpace, turned into a root diameter through CGM.P.
                double dedendum = SDXT(minimumThickness * 1.01);
                return CGM.P(RIV.YDL, RIV.UBO, RIV.JSFT.WNJT.JOXT.Value, dedendum);
            }
        }

        [Browsable(false)]
        public DZU RIV
        {
            get
            {
                return this.rack;
            }
        }

        [ReadOnly(true)]
        public YYD SUXT
        {
            get
            {
                // Cached result of KFL with a fixed argument.
                return Cache.LT<YYD>("AGMAShaper", CalculateAgmaShaper);
            }
        }

        public double NUQT
        {
            get
            {
                // The tip diameter set on the gear wins. Otherwise it is built from ZYHT and RFL,
                // and ZYHT itself reads the same gear value first.
                return RIV.SOFT ?? CGM.TT(RIV.YDL, RIV.UBO, RIV.JSFT.WNJT.JOXT.Value, this.RFL, ZYHT);
            }
        }

        protected KYU HMXT
        {
            get
            {
                // The edge radius goes in as the ADXT factor, not as the KPV length.
                KYU profile = new KYU(ZYHT, HBHT.Value, ADXT.Value, JBO);
                return profile;
            }
        }

        public double OUQT
        {
            get
            {
                // The root diameter set on the gear wins. Otherwise it comes from the effective
                // dedendum factor.
                return RIV.RVFT ?? CGM.P(RIV.YDL, RIV.UBO, RIV.JSFT.WNJT.JOXT.Value, HBHT.Value);
            }
        }

        protected double TMXT
        {
            get
            {
                // Cached under "CutterUndercutsGear"; negative values mean undercut.
                return Cache.LT<double>("CutterUndercutsGear", CFL);
            }
        }

        public bool GMXT
        {
            get
            {
                return TMXT < 0;
            }
        }

        [Description("This property is limited to the maximum possible value")]
        public double KPV
        {
            get
            {
                // Follows all the ADXT rules: maximum mode, auto mode and clipping to the
                // achievable maximum.
                return ADXT.Value * RIV.UBO;
            }

            set
            {
                // Stored as a factor through ADXT, so a zero or negative radius throws there.
                ADXT = new Overridable<double>(value / RIV.UBO);
            }
        }

        private CRM TransverseGearFillet
        {
            get
            {
                // Cached transverse fillet. CalculateTransverseGearFillet falls back to an RRM
                // when the fillet can't be computed.
                return Cache.LT<CRM>("TransverseGearFillet", CalculateTransverseGearFillet);
            }
        }

        private CRM CalculateTransverseGearFillet()
        {
            if (CanCalculateFillet())
            {
                return QFL();
            }
            return new RRM();
        }

        protected virtual CRM QFL()
        {
            GSM fillet = TrimFilletCurve();

            // An undercutting cutter or a residual fillet undercut produces a PKM. Otherwise an
            // FRM is built from FFL. Both take the gear data from CGM.WD at the mean thickness.
            if (GMXT || JCL > 0)
            {
                return new PKM(this, fillet, CGM.WD(RIV, VMXT));
            }
            return new FRM(FFL(), fillet, CGM.WD(RIV, VMXT));
        }

        public double MMXT
        {
            get
            {
                // Cached form diameter. Computing it may add an approximation message to Status.
                return Cache.LT<double>("FormDiameter", CalculateFormDiameter);
            }
        }

        private bool CanCalculateFillet()
        {
            // Requires that Status.EHGT is false, the gear is internal or its GOJT is positive,
            // the undercut is no deeper than |RIV.DGTT|, and the mean of RIV.LJET.WTXT is zero
            // within 1e-9.
            if (!Status.EHGT)
            {
                if (RIV.QBO == InternalExternalType.Internal || RIV.GOJT > 0)
                {
                    if (TMXT >= -Math.Abs(RIV.DGTT))
                    {
                        return XBP.LG(RIV.LJET.WTXT.MeanAverage, 0, 1e-9);
                    }
                }
            }
            return false;
        }

        protected DoubleRange JMXT
        {
            get
            {
                return CGM.HU(RIV, VMXT);
            }
        }

        protected GSM QMXT
        {
            get
            {
                // The fillet parameters of the tip form radius and the form radius are found by
                // radius through BD, using absolute values because LOV is signed.
                YHE fillet = TransverseGearFillet.XT;
                DoubleRange range = fillet.TRange;
                double tipParameter = fillet.BD(Math.Abs(LOV / 2));
                double formParameter = fillet.BD(Math.Abs(MMXT / 2));
                // The flank between the form diameter and the tip form diameter, both clipped to the fillet's range. It runs
                // from the tip form diameter down, as the outline's sections do from the tip to the root.
                DoubleRange flankRange = new DoubleRange(range.Clip(formParameter), range.Clip(tipParameter));
                return fillet.VJ(flankRange, false).KK();
            }
        }

        public virtual double RFL
        {
            get
            {
                // The term subtracted in VDXT and passed to CGM.TT when deriving the addendum and
                // tip diameter.
                return RIV.TVFT;
            }

        }

        public void ZHV(XmlNode P, string TT)
        {
            // Creates a child element named TT under P through HRV.WT, then writes this rack into
            // it through AUL.ET.
            XmlElement element = HRV.WT(P, TT);
            AUL.ET(element, this);
        }

        #region Undercut calculations
        public double RMXT()
        {
            // Half the pointed tip width of the rack. For example, with dedendum 1.25, α 20°,
            // module 2 and JCL 0.1: (0.7854−0.455)·2 + 0.1/0.9397 = 0.767. A dedendum near 2.16
            // drives the first term to zero.
            return (Math.PI / 4.0 - HBHT.Value * Math.Tan(JBO)) * RIV.UBO + JCL / Math.Cos(JBO);
        }

        public double KMXT(double P)
        {
            CRN function = RadiusResidual;
            // Brackets the diameter starting at NUQT over twice the range JMXT, then solves to
            // 1e-8.
            DoubleRange bracket = XBP.RD(function, NUQT, 100, 2 * JMXT, P);
            return XBP.OD(function, bracket, 1e-8, P);
        }

        private double RadiusResidual(double diameter, params object[] arguments)
        {
            double target = (double)arguments[0];
            // The 1.0001 factor puts the solution just past the target value of RIV.PWFT.
            return RIV.PWFT(diameter) - 1.0001 * target;
        }

        internal double FMXT(double P)
        {
            // Converts a root diameter to a dedendum factor. For example, root 95, YDL 100, UBO 2,
            // JOXT 0.5: (−5)/(−4)+0.5 = 1.75.
            return (P - RIV.YDL) / (-2 * RIV.UBO) + RIV.JSFT.WNJT.JOXT.Value;
        }

        internal double VDXT(double P, double TT)
        {
            // Converts a tip diameter to an addendum factor. For example, tip 110, YDL 100, UBO 2,
            // JOXT 0.5, TT 0: 10/4−0.5 = 2.0.
            return (P - RIV.YDL) / (2 * RIV.UBO) - RIV.JSFT.WNJT.JOXT.Value - TT;
        }

        internal bool XMXT(FXL P)
        {
            if (GMXT)
            {
                // Warning when the undercut relative to RIV.UYO exceeds the gear's GOJT, Alert
                // otherwise. Returns true either way.
                bool severe = Math.Abs(TMXT / RIV.UYO) > RIV.GOJT;
                StatusItemSeverity severity = severe ? StatusItemSeverity.Warning : StatusItemSeverity.Alert;
                P.HVY(severity, (ITranslatableString0Parameters)cutterSeverelyUndercutsGear);
            }
            return true;
        }

        internal void AMXT(double P)
        {
            double addendum = RIV.FVFT(P);
            if (!double.IsNaN(addendum))
            {
                // NaN results are ignored, and others are clipped to 0 to 2.5 before going through
                // the ZYHT setter.
                ZYHT = new DoubleRange(0, 2.5).Clip(addendum);
            }
        }

        public double CCL(ToleranceExtents P)
        {
            double thickness = IMXT(P);
            // Tip thickness scaled by the cosine of the angle CGM.NG gives at the tip diameter.
            return thickness * Math.Cos(CGM.NG(RIV, NUQT));
        }

        public double IMXT(ToleranceExtents P)
        {
            Overridable<double> thickness = RIV.JSFT.WTXT[QQG.TT(P)];
            double result;
            // Without a chamfer the thickness is taken at the tip diameter. With one, FWD.MT uses
            // the transverse chamfer angle and the tip form diameter.
            if (!OUXT)
            {
                result = CGM.RG(RIV, NUQT, thickness.Value);
            }
            else
            {
                result = FWD.MT(RIV, HNFT, LOV, thickness.Value, NUQT);
            }
            return result;
        }

        public void ReadAdditionalXml(XmlElement element, TaskProgress progress)
        {
            bool useProtuberanceDefinition;
            // A UseProtuberanceDefinition flag, when present, sets the specification directly
            // without notifying.
            if (HRV.XG<bool, WSU>(element, "UseProtuberanceDefinition", this, out useProtuberanceDefinition))
            {
                this.protuberanceSpecification = useProtuberanceDefinition ? ProtuberanceSpecificationMethod.ProtuberanceHeightAndAngle : ProtuberanceSpecificationMethod.ResidualFilletUndercut;
            }
        }

        public ToleranceExtents VCL
        {
            get
            {
                // Geometry here always uses the average of the thickness tolerance.
                return ToleranceExtents.Average;
            }
        }

        public double PMXT(ThicknessType P, ToleranceExtents TT)
        {
            CHM thicknessSpecification = RIV.JSFT;
            double result = thicknessSpecification.IFL(P, QQG.TT(TT));
            return result;
        }

        protected UZP NMXT
        {
            get
            {
                // The absolute tip value and the average tip thickness fix the involute tip point
                // through CGM.JU.
                double tipRadius = Math.Abs(NUQT);
                double thickness = IMXT(this.VCL);

                return CGM.JU(RIV, tipRadius, thickness);
            }
        }

        protected UZP OMXT
        {
            get
            {
                // Point on the flank at the tip form diameter, where the chamfer line ends.
                double diameter = LOV;
                double thickness = VMXT;
                double thicknessAtDiameter = CGM.RG(RIV, diameter, thickness);

                return CGM.JU(RIV, diameter, thicknessAtDiameter);
            }
        }

        public double VMXT
        {
            get
            {
                // Thickness at the average extent, the one VCL selects.
                return RIV.JSFT.WTXT[QQG.TT(this.VCL)].Value;
            }
        }

        public Proflare LMXT
        {
            get
            {
                return Cache.LT<Proflare>("RightFlankShape", CalculateRightFlankShape);
            }
        }

        #endregion Undercut calculations

        #region Main ROOT Circle calculation methods
        private double? CalculateAutoRootDiameter()
        {
            // Returns null when VUV.TG rejects the mating gear list, so the dedendum then falls
            // back to 1.0.
            if (!VUV.TG(RIV.NYRT))
            {
                return null;
            }

            // The closest mating gear sets the limit, with 1.01 times the gear's clearance factor
            // BQXT in module units taken off. For example, reach 48, BQXT 0.25, module 2: 48−0.505
            // = 47.495, a root diameter of 94.99.
            double minimumReach = RIV.NYRT.Cast<DZU>().Min(MatingGearReach);
            double rootRadius = minimumReach - (1.01) * RIV.QTGT.VMFT.WEXT<AHM>(x => x.BQXT) * RIV.UBO;
            double limitDiameter = RIV.TLFT;
            double limitRadius = JFL(limitDiameter);

            // In maximum edge radius mode, a valid JFL limit can pull the radius further in.
            if (UCJT && !double.IsNaN(limitRadius))
            {
                return Math.Min(rootRadius, limitRadius) * 2;
            }

            return rootRadius * 2;
        }

        private double MatingGearReach(DZU mate)
        {
            // Mesh data seen from the mate toward this gear; its TDUT less half the mate's HWO
            // gives the reach.
            QYU meshing = (QYU)mate.PYRT(RIV, -1, -1);

            return meshing.TDUT - mate.HWO / 2;
        }

        private double CalculateResidualFilletUndercut()
        {
            if (TFL)
            {
                double undercut = PDXT ? CalculateResidualFilletUndercutFromProtuberance(ODXT * this.UBO, RPJT) : residualFilletUndercut;

                // Values XBP.UD judges equal to 0 are returned as exactly 0.
                return XBP.UD(undercut, 0) ? 0 : undercut;
            }
            else
            {
                return 0;
            }
        }

        #endregion Root

        private IEnumerable<SPV> SuggestReducedResidualFilletUndercut()
        {
            if (PDXT)
            {
                // In protuberance mode the fix changes the height so the undercut becomes 0.09
                // module. Otherwise it sets JCL to 0.09 module directly, for example 0.18 with
                // module 2.
                return new[] { PropertyFixes.Create(this, x => x.ODXT, CalculateProtuberanceHeight(0.09 * UBO) / UBO) };
            }
            return new[] { PropertyFixes.Create(this, x => x.JCL, 0.09 * UBO) };
        }

        private IEnumerable<SPV> SuggestZeroResidualFilletUndercut()
        {
            // In protuberance mode JCL is computed, so there is nothing to set and no fix is
            // offered.
            if (!PDXT)
            {
                return new[] { PropertyFixes.Create(this, x => x.JCL, 0.0) };
            }
            return Array.Empty<SPV>();
        }

        private double CalculateNormalGearFilletUndercut()
        {
            if (Status.EHGT)
            {
                return double.NaN;
            }
            // NaN while Status.EHGT holds. Otherwise the transverse fillet value is projected with
            // cos(RIV.XSGT).
            return TransverseGearFillet.NT() * Math.Cos(RIV.XSGT);
        }

        private double CalculateSignedTipFormDiameter()
        {
            // An active chamfer pulls the tip form diameter in by the chamfer's diameter height.
            return NUQT - (OUXT ? XPFT : 0);
        }

        private YYD CalculateAgmaShaper()
        {
            return this.KFL(0.2456);
        }

        private double CalculateFormDiameter()
        {
            double formDiameter = TransverseGearFillet.AT;
            // The value is still returned when the fillet reports it is not exact; only a message
            // is added.
            if (!TransverseGearFillet.PT)
            {
                PXL.JT(Status, (ITranslatableString0Parameters)rootFormDiameterApproximated);
            }
            return formDiameter;
        }

        private Proflare CalculateRightFlankShape()
        {
            DZU gear = RIV;
            // No shape while the gear's status has EHGT.
            if (gear.Status.EHGT)
            {
                return null;
            }
            Proflare shape = new Proflare(gear.SYO);
            double tipRadius = Math.Abs(NUQT / 2);
            UZP tipPoint = new UZP(0, tipRadius);
            // Only internal gears rotate the tip point by half CGM.BD; the root point below is
            // rotated only for external gears.
            if (gear.AGY)
            {
                tipPoint = HZP.PT(tipPoint, -0.5 * CGM.BD(gear));
            }
            UZP involuteTip = NMXT;
            // A tip arc is added only when the involute tip point's QOA is positive.
            if (involuteTip.QOA > 0)
            {
                JNP tipArc = new JNP(involuteTip.PXET, tipPoint.PXET, false);
                if (RIV.AGY)
                {
                    tipArc = tipArc.DXY();
                }
                shape.TipCircle = new IZM(UZP.KOA, tipRadius, tipArc);
            }
            shape.ChamferProfile = OUXT ? QTE.MN(involuteTip, OMXT) : null;
            shape.MainProfile = QMXT;
            GSM fillet = TransverseGearFillet.IT;
            // A straight transition line is drawn when the fillet is not exact, or in the AUM case
            // with SYO 10000, unless the main profile already ends at the fillet end.
            if (!TransverseGearFillet.PT || this is AUM && ((AUM)this).SYO == 10000)
            {
                UZP filletEnd = gear.AGY ? fillet.JR : fillet.ER;
                if (!HZP.XT(shape.MainProfile.JR, filletEnd))
                {
                    shape.TransitionLine = QTE.MN(shape.MainProfile.JR, filletEnd);
                }
            }
            shape.FilletProfile = fillet;
            double rootRadius = shape.FilletProfile.JR.XEY;
            UZP rootPoint = new UZP(0, rootRadius);
            if (!gear.AGY)
            {
                rootPoint = HZP.PT(rootPoint, -0.5 * CGM.BD(gear));
            }
            // A root arc is added only when the fillet does not already end at the root point.
            if (!HZP.XT(rootPoint, shape.FilletProfile.JR))
            {
                JNP rootArc = new JNP(shape.FilletProfile.JR.PXET, rootPoint.PXET, RIV.AGY);
                if (RIV.AGY)
                {
                    rootArc = rootArc.DXY();
                }
                shape.RootCircle = new IZM(UZP.KOA, rootRadius, rootArc);
            }
            shape.IsInternal = gear.AGY;
            if (!(TransverseGearFillet is QRM))
            {
                // Except for a QRM fillet, the fillet must end on the root circle |OUQT|/2 within
                // 1e-7.
                Trace.Assert(XBP.WG(shape.FilletProfile.JR.XEY, Math.Abs(OUQT) / 2, 1e-07), "Wrong root diameter!");
            }
            return shape;
        }

        /// <summary>
        /// QUXT and ReadAdditionalXml map a boolean onto these two values, with true meaning
        /// ProtuberanceHeightAndAngle.
        /// </summary>
        [Description("Protuberance Specification Method")]
        public enum ProtuberanceSpecificationMethod
        {
            [Description("Protuberance Height and Angle")]
            ProtuberanceHeightAndAngle = 0,

            [Description("Residual Fillet Undercut")]
            ResidualFilletUndercut = 1,
        }
    }
}

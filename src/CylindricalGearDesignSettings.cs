using CALLEMEX.Gears;
using CALLEMEX.Gears.GearDesigns.Cylindrical;
using CALLEMEX.Gears.MicroGeometry;
using CALLEMEX.Materials;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;
using System.ComponentModel;
using System.Collections.Generic;
using System;
using System.Xml;
using System.Linq.Expressions;
using CALLEMEX.Utility.UnitsAndMeasurements;
using CALLEMEX.Utility.Translation;

namespace CALLEMEX
{
    [Description("Cylindrical Gear Design Settings")]
    public sealed class CylindricalGearDesignSettings : DesignSettings
    {
        [BetterXmlSerializable("QualityGradeTypes")]
        private QualityGradeTypes qualityGradeType;
        [BetterXmlSerializable("AGMAToleranceStandard")]
        private AGMAToleranceStandard agmaToleranceStandard;
        [BetterXmlSerializable("MicroGeometryLeadConvention")]
        private MicroGeometryConvention leadConvention;
        [BetterXmlSerializable("MicroGeometryProfileConvention")]
        private MicroGeometryProfileConvention profileConvention;
        [BetterXmlSerializable("ShiftLeadAndProfileModificationToZeroMaximum")]
        private bool shift;

        [BetterXmlSerializable("ToleranceRoundingMeasurementSystem")]
        private MeasurementSystem roundToleranceToAppropriateMeasurementSystem;

        [BetterXmlSerializable("DrawLeadChartWithFaceWidthAxisOrientedToViewThroughAir")]
        private bool drawLeadChartWithFaceWidthAxisOrientedToViewThroughAir;
        [BetterXmlSerializable("UseDiametralPitch")]
        private bool useDiametralPitch;
        [BetterXmlSerializable("UseTipAlterationCoefficientProportionSystem")]
        private bool useTipAlterationCoefficientProportionSystem;
        [BetterXmlSerializable("UseSameMicroGeomOnBothFlanksDefault")]
        private bool useSameMicroGeomOnBothFlanksDefault;
        [BetterXmlSerializable("LocationOfEvaluationLowerLimitDefault")]
        private LocationOfEvaluationLowerLimit locationOfEvaluationLowerLimitDefault;
        [BetterXmlSerializable("LocationOfEvaluationUpperLimitDefault")]
        private LocationOfEvaluationUpperLimit locationOfEvaluationUpperLimitDefault;
        [BetterXmlSerializable("LocationOfTipReliefEvaluationDefault")]
        private LocationOfTipReliefEvaluation locationOfTipReliefEvaluationDefault;
        [BetterXmlSerializable("MainProfileReliefEndsAtStartOfTipReliefOptionDefault")]
        private MainProfileReliefEndsAtTheStartOfTipReliefOption mainProfileReliefEndsAtStartOfTipReliefOptionDefault;
        [BetterXmlSerializable("MeasureTipReliefFromExtrapolatedLinearReliefDefault")]
        private bool measureTipReliefFromExtrapolatedLinearReliefDefault;
        [BetterXmlSerializable("ParabolicTipReliefStartsIsTangentToMainProfileReliefDefaultOption")]
        private ParabolicTipReliefStartsTangentToMainProfileRelief parabolicTipReliefStartsTangentToMainProfileReliefDefault;
        [BetterXmlSerializable("LocationOfRootReliefEvaluationDefault")]
        private LocationOfRootReliefEvaluation locationOfRootReliefEvaluationDefault;
        [BetterXmlSerializable("MainProfileReliefEndsAtStartOfRootReliefOptionDefault")]
        private MainProfileReliefEndsAtTheStartOfRootReliefOption mainProfileReliefEndsAtStartOfRootReliefOptionDefault;
        [BetterXmlSerializable("MeasureRootReliefFromExtrapolatedLinearReliefDefault")]
        private bool measureRootReliefFromExtrapolatedLinearReliefDefault;
        [BetterXmlSerializable("ParabolicRootReliefStartsIsTangentToMainProfileReliefDefaultOption")]
        private ParabolicRootReliefStartsTangentToMainProfileRelief parabolicRootReliefStartsTangentToMainProfileReliefDefault;
        /// <summary>
        /// This is the step count used whenever the advanced LTCA licence is absent, whatever value
        /// is stored.
        /// </summary>
        private const int DefaultNumberOfStepsForLtcaContactSurface = 30;
        [BetterXmlSerializable("CentreToleranceChartsAtMaximumFullness")]
        private bool centreToleranceChartsAtMaximumFullness;
        /// <summary>
        /// New settings start with roll distance, so profile values default to a short length unit.
        /// </summary>
        [BetterXmlSerializable("ProfileReliefMeasurement")]
        private CylindricalGearProfileMeasurementType profileReliefMeasurement = CylindricalGearProfileMeasurementType.RollDistance;
        /// <summary>
        /// This starts with no override, so the ISO standard follows the rating method until the
        /// user picks one.
        /// </summary>
        [BetterXmlSerializable("ISOToleranceStandardOverridable")]
        private OverridableEnum<ISOToleranceStandard> isoToleranceStandardOverridable = new OverridableEnum<ISOToleranceStandard>();
        [BetterXmlSerializable("DrawProfileChartWithReliefOnHorizontalAxis")]
        private bool drawProfileChartWithReliefOnHorizontalAxis = true;
        /// <summary>
        /// New settings start with a user specified tip modification start. Legacy files can move
        /// it to the upper evaluation limit in Parse.
        /// </summary>
        [BetterXmlSerializable("LocationOfTipModificationStart")]
        private LocationOfTipReliefEvaluation locationOfTipModificationStart = LocationOfTipReliefEvaluation.UserSpecified;
        [BetterXmlSerializable("LocationOfRootReliefStartDefault")]
        private LocationOfRootReliefEvaluation locationOfRootReliefStartDefault = LocationOfRootReliefEvaluation.UserSpecified;
        /// <summary>
        /// The stored default matches the unlicensed fixed value, so gaining or losing the licence
        /// does not change results for untouched settings.
        /// </summary>
        [BetterXmlSerializable("NumberOfStepsForLtcaContactSurface")]
        private int numberOfStepsForLtcaContactSurface = 30;
        [BetterXmlSerializable("NumberOfPointsFor2DMicroGeometryPlots")]
        private int numberOfPointsFor2DMicroGeometryPlots = 100;

        /// <summary>
        /// This is shown only when the AGMA rating method is combined with the AGMA 2000 tolerance
        /// standard. See updateStatus.
        /// </summary>
        private static readonly TranslatableString0Parameters agma2015Required = "With AGMA 2000-A88 selected, where required for calculations, Profile and Helix Form Tolerance, Profile and Helix Slope Tolerance and Cumulative Pitch Tolerance will still be obtained from the AGMA 2015-1-A01 standard as they are not implemented in AGMA 2000-A88";
        /// <summary>
        /// The placeholders are filled in order: selected standard, used standard, rating method.
        /// </summary>
        [ParameterDescription("selected tolerance standard", "used tolerance standard", "selected ISO rating")]
        private static readonly TranslatableString3Parameters overridingISORating = "With {0} selected tolerance values from {1} will still be used for {2} rating.";

        /// <summary>
        /// Gets the instance of this.
        /// </summary>
        /// <value>
        /// The instance.
        /// </value>
        public static CylindricalGearDesignSettings Instance
        {
            get
            {
                // This is a shared instance registered per settings type, not a new object. Edits
                // through it are seen by every caller.
                return GearLibraries.TypeToDesignSettingsDictionary.Get<CylindricalGearDesignSettings>();
            }
        }

        /// <summary>
        /// Gets or sets the number of steps for the LTCA contact surface.
        /// </summary>
        [Description("This is number of grid points used in both face width and selected Cylindrical Gear Profile Measurement. The total number of grid points used would be the squared of value specified.")]
        public int NumberOfStepsForLtcaContactSurface
        {
            get
            {
                // Without the advanced LTCA licence the stored value is ignored and the fixed
                // default of 30 is returned. A value saved under a licensed session is kept in the
                // file but has no effect here.
                if (!LicenceManager.HasFeature(LicensedFeatures.AdvancedLTCA))
                {
                    return DefaultNumberOfStepsForLtcaContactSurface;
                }
                return this.numberOfStepsForLtcaContactSurface;
            }
            set
            {
                // This setter has no equality check, so even an unchanged assignment requests a
                // full recalculation. The same applies to the chart, fullness, plot-point and
                // evaluation limit setters.
                this.numberOfStepsForLtcaContactSurface = value;
                SetUpdateRequired(UpdateRequirements.FullRecalculation);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the profile chart is drawn with relief on the horizontal axis.
        /// </summary>
        public bool DrawProfileChartWithReliefOnHorizontalAxis
        {
            get
            {
                return this.drawProfileChartWithReliefOnHorizontalAxis;
            }
            set
            {
                this.drawProfileChartWithReliefOnHorizontalAxis = value;
                SetUpdateRequired(UpdateRequirements.FullRecalculation);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the lead chart face width axis is oriented to view through the air.
        /// </summary>
        [Description("If this option is not selected, the lead, bias and total charts will always be drawn with increasing face width from left to right. This coincides with increasing z in the gears local coordinate system. If this option is selected, the face width axis is sometimes inverted so that the micro geometry is as if viewed through the air onto the metal when the tooth is oriented at the top of the gear.")]
        public bool DrawLeadChartWithFaceWidthAxisOrientedToViewThroughAir
        {
            get
            {
                return this.drawLeadChartWithFaceWidthAxisOrientedToViewThroughAir;
            }
            set
            {
                this.drawLeadChartWithFaceWidthAxisOrientedToViewThroughAir = value;
                SetUpdateRequired(UpdateRequirements.FullRecalculation);
            }
        }

        /// <summary>
        /// Gets the name of the profile measurement.
        /// </summary>
        public string ProfileMeasurementName
        {
            get
            {
                return ProfileReliefMeasurement.ToStringCached();
            }
        }

        /// <summary>
        /// Gets the name of the profile measurement with its unit symbol.
        /// </summary>
        public string ProfileMeasurementNameWithUnit
        {
            get
            {
                // The unit symbol comes from the measurement's current unit, so the text changes
                // when the user's unit choice changes.
                return ProfileMeasurementName + " " + ProfileMeasurementMeasurement.CurrentUnit.SymbolWithBrackets;
            }
        }

        /// <summary>
        /// Gets the name of the profile measurement with its HTML unit symbol.
        /// </summary>
        public string ProfileMeasurementNameWithHTMLUnit
        {
            get
            {
                return ProfileMeasurementName + " " + ProfileMeasurementMeasurement.CurrentUnit.HTMLSymbolWithBrackets;
            }
        }

        /// <summary>
        /// Gets the measurement used for the profile measurement.
        /// </summary>
        public GFV ProfileMeasurementMeasurement
        {
            get
            {
                // Roll angle is measured as an angle. Every other profile measurement type is
                // given as a short length.
                if (ProfileReliefMeasurement == CylindricalGearProfileMeasurementType.RollAngle)
                {
                    return SCV.TT;
                }
                return SCV.SU;
            }
        }

        /// <summary>
        /// Gets or sets the profile relief measurement.
        /// </summary>
        public CylindricalGearProfileMeasurementType ProfileReliefMeasurement
        {
            get
            {
                return this.profileReliefMeasurement;
            }
            set
            {
                // The recalculation request is only raised on an actual change, so assigning the
                // same value again triggers no work.
                if (this.profileReliefMeasurement != value)
                {
                    this.profileReliefMeasurement = value;
                    SetUpdateRequired(UpdateRequirements.FullRecalculation);
                }
            }
        }

        /// <summary>
        /// Gets the measurement used for roll values.
        /// </summary>
        public GFV RollMeasurement
        {
            get
            {
                // This uses the same mapping as ProfileMeasurementMeasurement, so roll values and
                // profile axis values always share a unit.
                if (ProfileReliefMeasurement == CylindricalGearProfileMeasurementType.RollAngle)
                {
                    return SCV.TT;
                }
                return SCV.SU;
            }
        }

        /// <summary>
        /// Gets or sets the quality grade type.
        /// </summary>
        /// <value>
        /// The quality grade type.
        /// </value>
        public QualityGradeTypes QualityGradeType
        {
            get
            {
                return this.qualityGradeType;
            }
            set
            {
                if (this.qualityGradeType != value)
                {
                    this.qualityGradeType = value;
                    SetUpdateRequired(UpdateRequirements.FullRecalculation);
                }
            }
        }


        /// <summary>
        /// Gets or sets the measurement system to be used when rounding the gear tolerances
        /// </summary>
        /// <value>
        /// The tolerancesRoundedToAppropriateMeasurementSystem.
        /// </value>
        public MeasurementSystem RoundToleranceToAppropriateMeasurementSystem
        {
            get => this.roundToleranceToAppropriateMeasurementSystem;
            set
            {
                if (this.roundToleranceToAppropriateMeasurementSystem != value)
                {
                    this.roundToleranceToAppropriateMeasurementSystem = value;
                    SetUpdateRequired(UpdateRequirements.FullRecalculation);
                }
            }
        }

        /// <summary>
        /// Gets or sets the ISO tolerance standard.
        /// </summary>
        /// <value>
        /// The ISO tolerance standard.
        /// </value>
        public OverridableEnum<ISOToleranceStandard> ISOToleranceStandardOverridable
        {
            // The calculated value is refreshed on every read because it depends on the rating
            // method held in the material database, which can change independently of these
            // settings. A stored value that is not overridden therefore always tracks the current
            // rating method.
            get
            {
                // This getter writes to the held object before returning it. Callers get the same
                // instance each time, with its calculated value refreshed.
                isoToleranceStandardOverridable.CalculatedValue = DefaultISOToleranceStandard();
                return isoToleranceStandardOverridable;
            }
            set
            {
                // The comparison is between overridable objects, not between the selected
                // standards they hold.
                if (this.isoToleranceStandardOverridable != value)
                {
                    this.isoToleranceStandardOverridable = value;
                    SetUpdateRequired(UpdateRequirements.FullRecalculation);
                }
            }
        }

        /// <summary>
        /// ISO rating pairs with the later ISO 1328 standard, and every other rating method falls
        /// back to the earlier one. Both this getter and the status check use this, so they always
        /// agree on what "not overridden" means.
        /// </summary>
        private static ISOToleranceStandard DefaultISOToleranceStandard()
        {
            if (PLG.LYY.MJUT == CylindricalGearRatingMethods.ISO)
                return ISOToleranceStandard.ISO13282013;

            return ISOToleranceStandard.ISO13281995;
        }

        /// <summary>
        /// Gets or sets the AGMA tolerance standard.
        /// </summary>
        /// <value>
        /// The AGMA tolerance standard.
        /// </value>
        public AGMAToleranceStandard AGMAToleranceStandard
        {
            get
            {
                return this.agmaToleranceStandard;
            }
            set
            {
                if (this.agmaToleranceStandard != value)
                {
                    this.agmaToleranceStandard = value;
                    SetUpdateRequired(UpdateRequirements.FullRecalculation);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether diametral pitch is used.
        /// </summary>
        public bool UseDiametralPitch
        {
            get
            {
                return this.useDiametralPitch;
            }
            set
            {
                if (this.useDiametralPitch != value)
                {
                    this.useDiametralPitch = value;
                    SetUpdateRequired(UpdateRequirements.FullRecalculation);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the same micro geometry is used on both flanks by default.
        /// </summary>
        public bool UseSameMicroGeomOnBothFlanksDefault
        {
            get
            {
                return this.useSameMicroGeomOnBothFlanksDefault;
            }
            set
            {
                if (this.useSameMicroGeomOnBothFlanksDefault != value)
                {
                    this.useSameMicroGeomOnBothFlanksDefault = value;
                    SetUpdateRequired(UpdateRequirements.FullRecalculation);
                }
            }
        }

        /// <summary>
        /// Gets or sets the micro geometry lead convention.
        /// </summary>
        /// <value>
        /// The micro geometry lead convention.
        /// </value>
        public MicroGeometryConvention MicroGeometryLeadConvention
        {
            get
            {
                return this.leadConvention;
            }
            set
            {
                if (this.leadConvention != value)
                {
                    this.leadConvention = value;
                    SetUpdateRequired(UpdateRequirements.FullRecalculation);
                }
            }
        }

        /// <summary>
        /// Gets the lead iso agma din parameter.
        /// </summary>
        /// <value>
        /// The lead iso agma din parameter.
        /// </value>
        public Expression<Func<CylindricalGearMicroGeometryISOAGMADINExhaustiveDataModel, double>> LeadISOAGMADINParameter
        {
            get
            {
                // This maps the lead convention to the data model member that supplies the lead
                // factor. A new enum value without a case here throws when read, rather than
                // silently picking a member.
                switch (MicroGeometryLeadConvention)
                {
                    case MicroGeometryConvention.Material:
                        return x => x.Materialκβ;
                    case MicroGeometryConvention.LDP:
                        return x => x.LDPKHAβ;
                    case MicroGeometryConvention.ISOAGMADINVDIVDE:
                        return x => x.ISOKHVβ;
                    default:
                        throw EnumHelper.MissingCaseException(MicroGeometryLeadConvention);
                }
            }
        }



        /// <summary>
        /// Gets or sets the micro geometry profile convention.
        /// </summary>
        /// <value>
        /// The micro geometry profile convention.
        /// </value>
        public MicroGeometryProfileConvention MicroGeometryProfileConvention
        {
            get
            {
                return this.profileConvention;
            }
            set
            {
                if (this.profileConvention != value)
                {
                    this.profileConvention = value;
                    SetUpdateRequired(UpdateRequirements.FullRecalculation);
                }
            }
        }

        /// <summary>
        /// Gets the profile iso agma din parameter.
        /// </summary>
        /// <value>
        /// The profile iso agma din parameter.
        /// </value>
        public Expression<Func<CylindricalGearMicroGeometryMainProfileReliefExhaustiveDataModel, double>> ProfileISOAGMADINParameter
        {
            get
            {
                // Profile has four conventions, unlike lead's three: ISO/AGMA/DIN and VDI/VDE are
                // separate here and map to different members. An unlisted value throws.
                switch (MicroGeometryProfileConvention)
                {
                    case MicroGeometryProfileConvention.Material:
                        return x => x.Materialκα;
                    case MicroGeometryProfileConvention.LDP:
                        return x => x.LDPKHAα;
                    case MicroGeometryProfileConvention.ISOAGMADIN:
                        return x => x.ISOKHVα;
                    case MicroGeometryProfileConvention.VDIVDE:
                        return x => x.VDMKHAα;
                    default:
                        throw EnumHelper.MissingCaseException(MicroGeometryProfileConvention);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the tip alteration coefficient proportion system is used.
        /// </summary>
        public bool UseTipAlterationCoefficientProportionSystem
        {
            get
            {
                return this.useTipAlterationCoefficientProportionSystem;
            }
            set
            {
                if (this.useTipAlterationCoefficientProportionSystem != value)
                {
                    this.useTipAlterationCoefficientProportionSystem = value;
                    SetUpdateRequired(UpdateRequirements.FullRecalculation);
                }
            }
        }

        /// <summary>
        /// Gets a value indicating whether [useNew AGMA].
        /// </summary>
        /// <value>
        /// <c>true</c> if [useNew AGMA]; otherwise, <c>false</c>.
        /// </value>
        public bool UseNewAGMA => QualityGradeType == QualityGradeTypes.NewAGMA;

        /// <summary>
        /// Gets a value indicating whether [useOld AGMA].
        /// </summary>
        /// <value>
        /// <c>true</c> if [useOld AGMA]; otherwise, <c>false</c>.
        /// </value>
        public bool UseOldAGMA => QualityGradeType == QualityGradeTypes.OldAGMA;



        /// <summary>
        /// Gets the filename.
        /// </summary>
        /// <value>
        /// The filename.
        /// </value>
        protected override string fileName => "CylindricalGearDesignSettings";

        /// <summary>
        /// Gets the legacy filename.
        /// </summary>
        /// <value>
        /// The legacy filename.
        /// </value>
        protected override string legacyFileName => "CylindricalGearSetting";
        /// <summary>
        /// Copy Constructor
        /// </summary>
        /// <param name="settings"></param>
        public CylindricalGearDesignSettings(CylindricalGearDesignSettings settings) : base(settings)
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CylindricalGearDesignSettings"/> class.
        /// </summary>
        public CylindricalGearDesignSettings()
        {

        }

        /// <summary>
        /// A general change to these settings requires a rebuild. The individual setters below
        /// request a full recalculation instead.
        /// </summary>
        public override UpdateRequirements DefaultUpdateRequirement => UpdateRequirements.Rebuild;

        /// <summary>
        /// Gets or sets a value indicating whether tolerance charts are centred at maximum fullness.
        /// </summary>
        [Description("If not checked, the chart is centred according to the mean nominal.")]
        public bool CentreToleranceChartsAtMaximumFullness
        {
            get
            {
                return this.centreToleranceChartsAtMaximumFullness;
            }
            set
            {
                this.centreToleranceChartsAtMaximumFullness = value;
                SetUpdateRequired(UpdateRequirements.FullRecalculation);
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether lead and profile modifications are shifted to a zero maximum.
        /// </summary>
        public bool ShiftLeadAndProfileModificationToZeroMaximum
        {
            get
            {
                return this.shift;
            }
            set
            {
                if (this.shift != value)
                {
                    this.shift = value;
                    SetUpdateRequired(UpdateRequirements.FullRecalculation);
                }
            }
        }

        /// <summary>
        /// Gets or sets the number of points for 2D micro geometry plots.
        /// </summary>
        [Description("This is number of points which will be used to plot micro geometry relief charts and to obtain maximum relief values.")]
        public int NumberOfPointsFor2DMicroGeometryPlots
        {
            get
            {
                return this.numberOfPointsFor2DMicroGeometryPlots;
            }
            set
            {
                this.numberOfPointsFor2DMicroGeometryPlots = value;
                SetUpdateRequired(UpdateRequirements.FullRecalculation);
            }
        }

        /// <summary>
        /// Gets or sets the default location of the lower evaluation limit, with its available options.
        /// </summary>
        public EnumWithSelectedValue<LocationOfEvaluationLowerLimit> LocationOfEvaluationLowerLimitDefaultOptions
        {
            get
            {
                // When root relief evaluation is tied to the lower evaluation limit, the lower
                // limit cannot also be tied to the root relief start. Otherwise each would be
                // defined by the other.
                IEnumerable<LocationOfEvaluationLowerLimit> options = LocationOfRootReliefEvaluationDefault == LocationOfRootReliefEvaluation.LowerEvaluationLimit
                    ? EnumHelper.AllValuesExcept<LocationOfEvaluationLowerLimit>(LocationOfEvaluationLowerLimit.RootReliefStart)
                    : EnumHelper.AllValues<LocationOfEvaluationLowerLimit>();
                // The selected value is passed through unchanged, even if it is one of the options
                // just excluded.
                return new EnumWithSelectedValue<LocationOfEvaluationLowerLimit>(LocationOfEvaluationLowerLimitDefault, options);
            }
            set
            {
                // Only the selected item is taken from the incoming value. The options it carries
                // are discarded and rebuilt on the next read.
                LocationOfEvaluationLowerLimitDefault = value.SelectedItem;
            }
        }

        /// <summary>
        /// Gets or sets the default location of the lower evaluation limit.
        /// </summary>
        public LocationOfEvaluationLowerLimit LocationOfEvaluationLowerLimitDefault
        {
            get
            {
                return this.locationOfEvaluationLowerLimitDefault;
            }
            set
            {
                this.locationOfEvaluationLowerLimitDefault = value;
                SetUpdateRequired(UpdateRequirements.FullRecalculation);
            }
        }

        /// <summary>
        /// Gets or sets the default location of the upper evaluation limit, with its available options.
        /// </summary>
        public EnumWithSelectedValue<LocationOfEvaluationUpperLimit> LocationOfEvaluationUpperLimitDefaultOptions
        {
            get
            {
                // This is the tip-side counterpart of the lower limit rule. RootReliefStart is
                // replaced by TipReliefStart and the lower limit by the upper one.
                IEnumerable<LocationOfEvaluationUpperLimit> options = LocationOfTipReliefEvaluationDefault == LocationOfTipReliefEvaluation.UpperEvaluationLimit
                    ? EnumHelper.AllValuesExcept<LocationOfEvaluationUpperLimit>(LocationOfEvaluationUpperLimit.TipReliefStart)
                    : EnumHelper.AllValues<LocationOfEvaluationUpperLimit>();
                return new EnumWithSelectedValue<LocationOfEvaluationUpperLimit>(LocationOfEvaluationUpperLimitDefault, options);
            }
            set
            {
                LocationOfEvaluationUpperLimitDefault = value.SelectedItem;
            }
        }

        /// <summary>
        /// Gets or sets the default location of the upper evaluation limit.
        /// </summary>
        public LocationOfEvaluationUpperLimit LocationOfEvaluationUpperLimitDefault
        {
            get
            {
                return this.locationOfEvaluationUpperLimitDefault;
            }
            set
            {
                this.locationOfEvaluationUpperLimitDefault = value;
                SetUpdateRequired(UpdateRequirements.FullRecalculation);
            }
        }

        /// <summary>
        /// Gets or sets the default location of tip relief evaluation, with its available options.
        /// </summary>
        public EnumWithSelectedValue<LocationOfTipReliefEvaluation> LocationOfTipReliefEvaluationDefaultOptions
        {
            get
            {
                // The upper evaluation limit option is withdrawn when either the tip modification
                // start or the upper limit already refers back to tip relief. This keeps the three
                // settings from forming a circular definition.
                bool restricted = LocationOfTipModificationStart == LocationOfTipReliefEvaluation.UpperEvaluationLimit || LocationOfEvaluationUpperLimitDefault == LocationOfEvaluationUpperLimit.TipReliefStart;
                IEnumerable<LocationOfTipReliefEvaluation> options = restricted
                    ? EnumHelper.AllValuesExcept<LocationOfTipReliefEvaluation>(LocationOfTipReliefEvaluation.UpperEvaluationLimit)
                    : EnumHelper.AllValues<LocationOfTipReliefEvaluation>();
                return new EnumWithSelectedValue<LocationOfTipReliefEvaluation>(LocationOfTipReliefEvaluationDefault, options);
            }
            set
            {
                LocationOfTipReliefEvaluationDefault = value.SelectedItem;
            }
        }

        /// <summary>
        /// Gets or sets the default location of tip relief evaluation.
        /// </summary>
        public LocationOfTipReliefEvaluation LocationOfTipReliefEvaluationDefault
        {
            get
            {
                return this.locationOfTipReliefEvaluationDefault;
            }
            set
            {
                if (this.locationOfTipReliefEvaluationDefault != value)
                {
                    this.locationOfTipReliefEvaluationDefault = value;
                    SetUpdateRequired(UpdateRequirements.FullRecalculation);
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the main profile relief ends at the start of tip relief by default.
        /// </summary>
        [Description("")]
        public MainProfileReliefEndsAtTheStartOfTipReliefOption MainProfileReliefEndsAtStartOfTipReliefOptionDefault
        {
            get
            {
                return this.mainProfileReliefEndsAtStartOfTipReliefOptionDefault;
            }
            set
            {
                if (this.mainProfileReliefEndsAtStartOfTipReliefOptionDefault != value)
                {
                    this.mainProfileReliefEndsAtStartOfTipReliefOptionDefault = value;
                    SetUpdateRequired(UpdateRequirements.FullRecalculation);
                }
            }
        }

        /// <summary>
        /// Gets or sets the location of the tip modification start, with its available options.
        /// </summary>
        public EnumWithSelectedValue<LocationOfTipReliefEvaluation> LocationOfTipModificationStartOptions
        {
            get
            {
                // TipForm is never offered as a modification start, although it stays available
                // for the evaluation location.
                LocationOfTipReliefEvaluation excluded = LocationOfTipReliefEvaluation.TipForm;
                return new EnumWithSelectedValue<LocationOfTipReliefEvaluation>(LocationOfTipModificationStart, EnumHelper.AllValuesExcept<LocationOfTipReliefEvaluation>(excluded));
            }
            set
            {
                LocationOfTipModificationStart = value.SelectedItem;
            }
        }

        /// <summary>
        /// Gets or sets the location of the tip modification start.
        /// </summary>
        public LocationOfTipReliefEvaluation LocationOfTipModificationStart
        {
            get
            {
                return this.locationOfTipModificationStart;
            }
            set
            {
                if (this.locationOfTipModificationStart != value)
                {
                    this.locationOfTipModificationStart = value;
                    SetUpdateRequired(UpdateRequirements.FullRecalculation);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether tip relief is measured from the extrapolated linear relief by default.
        /// </summary>
        [Description("If this option is not selected, the tip reliefs are measured from the unmodified involute")]
        public bool MeasureTipReliefFromExtrapolatedLinearReliefDefault
        {
            get
            {
                return this.measureTipReliefFromExtrapolatedLinearReliefDefault;
            }
            set
            {
                if (this.measureTipReliefFromExtrapolatedLinearReliefDefault != value)
                {
                    this.measureTipReliefFromExtrapolatedLinearReliefDefault = value;
                    SetUpdateRequired(UpdateRequirements.FullRecalculation);
                }
            }
        }

        /// <summary>
        /// Gets or sets whether parabolic tip relief starts tangent to the main profile relief by default.
        /// </summary>
        public ParabolicTipReliefStartsTangentToMainProfileRelief ParabolicTipReliefStartsTangentToMainProfileReliefDefault
        {
            get
            {
                return this.parabolicTipReliefStartsTangentToMainProfileReliefDefault;
            }
            set
            {
                if (this.parabolicTipReliefStartsTangentToMainProfileReliefDefault != value)
                {
                    this.parabolicTipReliefStartsTangentToMainProfileReliefDefault = value;
                    SetUpdateRequired(UpdateRequirements.FullRecalculation);
                }
            }
        }

        /// <summary>
        /// Gets or sets the default location of root relief evaluation, with its available options.
        /// </summary>
        public EnumWithSelectedValue<LocationOfRootReliefEvaluation> LocationOfRootReliefEvaluationDefaultOptions
        {
            get
            {
                // This mirrors the tip rule on the root side. LowerEvaluationLimit is withdrawn
                // when the root relief start is that limit, or when the lower limit is placed at
                // the root relief start.
                bool restricted = LocationOfRootReliefStartDefault == LocationOfRootReliefEvaluation.LowerEvaluationLimit || LocationOfEvaluationLowerLimitDefault == LocationOfEvaluationLowerLimit.RootReliefStart;
                IEnumerable<LocationOfRootReliefEvaluation> options = restricted
                    ? EnumHelper.AllValuesExcept<LocationOfRootReliefEvaluation>(LocationOfRootReliefEvaluation.LowerEvaluationLimit)
                    : EnumHelper.AllValues<LocationOfRootReliefEvaluation>();
                return new EnumWithSelectedValue<LocationOfRootReliefEvaluation>(LocationOfRootReliefEvaluationDefault, options);
            }
            set
            {
                LocationOfRootReliefEvaluationDefault = value.SelectedItem;
            }
        }

        /// <summary>
        /// Gets or sets the default location of root relief evaluation.
        /// </summary>
        public LocationOfRootReliefEvaluation LocationOfRootReliefEvaluationDefault
        {
            get
            {
                return this.locationOfRootReliefEvaluationDefault;
            }
            set
            {
                if (this.locationOfRootReliefEvaluationDefault != value)
                {
                    this.locationOfRootReliefEvaluationDefault = value;
                    SetUpdateRequired(UpdateRequirements.FullRecalculation);
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the main profile relief ends at the start of root relief by default.
        /// </summary>
        [Description("")]
        public MainProfileReliefEndsAtTheStartOfRootReliefOption MainProfileReliefEndsAtStartOfRootReliefOptionDefault
        {
            get
            {
                return this.mainProfileReliefEndsAtStartOfRootReliefOptionDefault;
            }
            set
            {
                if (this.mainProfileReliefEndsAtStartOfRootReliefOptionDefault != value)
                {
                    this.mainProfileReliefEndsAtStartOfRootReliefOptionDefault = value;
                    SetUpdateRequired(UpdateRequirements.FullRecalculation);
                }
            }
        }

        /// <summary>
        /// Gets or sets the default location of the root relief start, with its available options.
        /// </summary>
        public EnumWithSelectedValue<LocationOfRootReliefEvaluation> LocationOfRootReliefStartDefaultOptions
        {
            get
            {
                // RootForm is never offered as a root relief start, although it stays available
                // for the evaluation location.
                LocationOfRootReliefEvaluation excluded = LocationOfRootReliefEvaluation.RootForm;
                return new EnumWithSelectedValue<LocationOfRootReliefEvaluation>(LocationOfRootReliefStartDefault, EnumHelper.AllValuesExcept<LocationOfRootReliefEvaluation>(excluded));
            }
            set
            {
                LocationOfRootReliefStartDefault = value.SelectedItem;
            }
        }

        /// <summary>
        /// Gets or sets the default location of the root relief start.
        /// </summary>
        public LocationOfRootReliefEvaluation LocationOfRootReliefStartDefault
        {
            get
            {
                return this.locationOfRootReliefStartDefault;
            }
            set
            {
                if (this.locationOfRootReliefStartDefault != value)
                {
                    this.locationOfRootReliefStartDefault = value;
                    SetUpdateRequired(UpdateRequirements.FullRecalculation);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether root relief is measured from the extrapolated linear relief by default.
        /// </summary>
        public bool MeasureRootReliefFromExtrapolatedLinearReliefDefault
        {
            get
            {
                return this.measureRootReliefFromExtrapolatedLinearReliefDefault;
            }
            set
            {
                if (this.measureRootReliefFromExtrapolatedLinearReliefDefault != value)
                {
                    this.measureRootReliefFromExtrapolatedLinearReliefDefault = value;
                    SetUpdateRequired(UpdateRequirements.FullRecalculation);
                }
            }
        }

        /// <summary>
        /// Gets or sets whether parabolic root relief starts tangent to the main profile relief by default.
        /// </summary>
        public ParabolicRootReliefStartsTangentToMainProfileRelief ParabolicRootReliefStartsTangentToMainProfileReliefDefault
        {
            get
            {
                return this.parabolicRootReliefStartsTangentToMainProfileReliefDefault;
            }
            set
            {
                if (this.parabolicRootReliefStartsTangentToMainProfileReliefDefault != value)
                {
                    this.parabolicRootReliefStartsTangentToMainProfileReliefDefault = value;
                    SetUpdateRequired(UpdateRequirements.FullRecalculation);
                }
            }
        }

        /// <summary>
        /// Parses the specified element.
        /// </summary>
        /// <param name="element">The element.</param>
        public override void Parse(XmlElement element)
        {
            // The base class reads the current attributes first. The legacy attributes below are
            // applied afterwards, so a true legacy flag wins over the value just read.
            base.Parse(element);

            // The older boolean is honoured only when it is present and true. A false value does
            // not reset a lead convention already read from the newer attribute.
            if (element.HasAttribute("UseLDPLinearLeadReliefDefinition")
                && element.ReadAttribute<bool>("UseLDPLinearLeadReliefDefinition"))
            {
                this.MicroGeometryLeadConvention = MicroGeometryConvention.LDP;
            }

            // Legacy files stored several relief options as plain booleans that are now enums.
            // Only a true value is mapped onto the enum. A missing or false attribute leaves
            // whatever base.Parse or the field initialiser already set, rather than forcing No.
            if (element.TryReadAttribute<bool>("TipModificationStartsAtUpperEvaluationLimitDefault", out var tipStartsAtUpperLimit) && tipStartsAtUpperLimit)
            {
                // These legacy mappings write the fields directly rather than going through the
                // setters. No update requirement is raised while the file is still being read.
                this.locationOfTipModificationStart = LocationOfTipReliefEvaluation.UpperEvaluationLimit;
            }

            if (element.TryReadAttribute<bool>("MainProfileReliefEndsAtStartOfTipReliefDefault", out var endsAtTipRelief) && endsAtTipRelief)
            {
                this.mainProfileReliefEndsAtStartOfTipReliefOptionDefault = MainProfileReliefEndsAtTheStartOfTipReliefOption.Yes;
            }

            if (element.TryReadAttribute<bool>("MainProfileReliefEndsAtStartOfRootReliefDefault", out var endsAtRootRelief) && endsAtRootRelief)
            {
                this.mainProfileReliefEndsAtStartOfRootReliefOptionDefault = MainProfileReliefEndsAtTheStartOfRootReliefOption.Yes;
            }

            if (element.TryReadAttribute<bool>("ParabolicTipReliefStartsIsTangentToMainProfileReliefDefault", out var tipTangent) && tipTangent)
            {
                this.parabolicTipReliefStartsTangentToMainProfileReliefDefault = ParabolicTipReliefStartsTangentToMainProfileRelief.Yes;
            }

            if (element.TryReadAttribute<bool>("ParabolicRootReliefStartsIsTangentToMainProfileReliefDefault", out var rootTangent) && rootTangent)
            {
                this.parabolicRootReliefStartsTangentToMainProfileReliefDefault = ParabolicRootReliefStartsTangentToMainProfileRelief.Yes;
            }

            // Only an explicit legacy ISO standard becomes an override. A stored Automatic leaves
            // the current overridable untouched, so the standard keeps following the rating
            // method.
            if (element.TryReadAttribute<ISOToleranceStandard>("ISOToleranceStandard", out var tolStandard) && tolStandard != ISOToleranceStandard.Automatic)
            {
                this.isoToleranceStandardOverridable = new OverridableEnum<ISOToleranceStandard>(tolStandard);
            }
        }
        /// <summary>
        /// Gets the properties that are not valid to report with the current settings.
        /// </summary>
        /// <value>
        /// The properties that are not valid to report.
        /// </value>
        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                // Base exclusions are yielded first so that this override only adds properties and
                // never drops any.
                foreach (var p in base.invalidReportableProperties)
                {
                    yield return p;
                }

                // The AGMA and ISO tolerance settings exclude each other. Exactly one group is
                // reported as not applicable, depending on whether the rating method is AGMA.
                if (PLG.LYY.MJUT != CylindricalGearRatingMethods.AGMA)
                {
                    yield return () => this.AGMAToleranceStandard;
                    yield return () => this.QualityGradeType;
                }
                else
                {
                    yield return () => this.ISOToleranceStandardOverridable;
                }

                // Once tip relief evaluation sits at the upper evaluation limit, the tip
                // modification start option is not reported.
                if (this.LocationOfTipReliefEvaluationDefault == LocationOfTipReliefEvaluation.UpperEvaluationLimit)
                    yield return () => this.LocationOfTipModificationStartOptions;

                // Once root relief evaluation sits at the lower evaluation limit, the root relief
                // start option is not reported.
                if (this.LocationOfRootReliefEvaluationDefault == LocationOfRootReliefEvaluation.LowerEvaluationLimit)
                    yield return () => this.LocationOfRootReliefStartDefaultOptions;

                // The extrapolated-measurement and tangency options only apply when main profile
                // relief ends at the start of root relief. With No they are hidden. Any other enum
                // value keeps them visible.
                if (this.MainProfileReliefEndsAtStartOfRootReliefOptionDefault == MainProfileReliefEndsAtTheStartOfRootReliefOption.No)
                {
                    yield return () => this.MeasureRootReliefFromExtrapolatedLinearReliefDefault;
                    yield return () => this.ParabolicRootReliefStartsTangentToMainProfileReliefDefault;
                }

                // These tip options follow the same rule as the root options above.
                if (this.MainProfileReliefEndsAtStartOfTipReliefOptionDefault == MainProfileReliefEndsAtTheStartOfTipReliefOption.No)
                {
                    yield return () => this.MeasureTipReliefFromExtrapolatedLinearReliefDefault;
                    yield return () => this.ParabolicTipReliefStartsTangentToMainProfileReliefDefault;
                }
            }
        }

        /// <summary>
        /// This is hidden from the editor but still written out to HTML under the name Status.
        /// </summary>
        [HideFromEditor]
        [SerialiseToHTML(nameof(Status))]
        public new HTMLStatuses Status => base.Status;
        /// <summary>
        /// Warnings are appended after the base status, and each one depends on the rating method
        /// currently in the material database.
        /// </summary>
        protected override void updateStatus(HTMLStatuses status)
        {
            base.updateStatus(status);

            // The rating method is read once, so both checks below see the same value even if the
            // setting changes meanwhile.
            CylindricalGearRatingMethods ratingMethod = PLG.LYY.MJUT;
            bool isAgma = ratingMethod == CylindricalGearRatingMethods.AGMA;

            // with old AGMA selected, the form, slope and cumulative pitch tolerances still come from new AGMA
            if (isAgma && this.AGMAToleranceStandard == AGMAToleranceStandard.AGMA2000)
            {
                status.Add(agma2015Required);
            }

            // Value gives the override when one is set, otherwise the calculated default. With no
            // override the two are equal, so the warning below cannot appear.
            ISOToleranceStandard selectedTolerance = this.ISOToleranceStandardOverridable.Value;
            ISOToleranceStandard calculatedTolerance = DefaultISOToleranceStandard();
            // the rating standard's own tolerance is used when the selected one differs from it
            if (!isAgma && selectedTolerance != calculatedTolerance)
            {
                // The arguments follow the message order: the selected standard, then the standard
                // actually used, then the rating method. For example, with ISO rating and the
                // earlier standard selected, the message names the earlier standard first and the
                // later one second.
                status.Add(overridingISORating, selectedTolerance.ToStringCached(), calculatedTolerance.ToStringCached(), ratingMethod.ToStringCached());
            }
        }
    }
}

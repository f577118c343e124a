/*
 * Holds the cylindrical gear rating options as fields tagged with XmlData keys and exposes each
 * one as a property whose setter stores the value and raises a change event carrying an update
 * requirement. Several getters depend on RatingMethod: they force a value for some methods or pick
 * a standard label, a list of friction methods or a VDI geometry method from it.
 * invalidReportableProperties uses the same RatingMethod switch to hide the settings that a chosen
 * method fixes or ignores. ReadFromXml and CopyFrom sit on top of the base class's load and copy
 * steps. OnSettingsChanged clears the cache of every cached rating so that results are recomputed
 * with the new values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Xml;
using CALLEMEX.Gears.GearDesigns.Cylindrical;
using CALLEMEX.Gears.Rating.Cylindrical;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.Materials;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    [Description("Cylindrical Gear Rating Settings")]
    public sealed class RatingSettings : CALLEMEXSharedSettings
    {
        /// <summary>
        /// Some XmlData keys differ from their field names, for example
        /// NumberOfPointsForAGMAScuffing or ShowVDIRatingWhenAvailable. Keep the attribute string
        /// as it is when renaming a field, since the string and not the field name is what the
        /// attribute records.
        /// </summary>
        [CALLEMEX.Utility.FileIO.XmlData("DynamicFactorMethod")]
        DynamicFactorMethods isoDynamicFactorMethod;
        [CALLEMEX.Utility.FileIO.XmlData("PermissibleBendingStressMethod")]
        RatingMethod agmaIsoBPermissibleBendingStressMethod;
        [CALLEMEX.Utility.FileIO.XmlData("ShowSettingsInReport")]
        bool showSettingsInReport;
        [CALLEMEX.Utility.FileIO.XmlData("GearBlankFactorCalculationOption")]
        GearBlankFactorCalculationOptions gearBlankFactorCalculationOption;
        [CALLEMEX.Utility.FileIO.XmlData("NumberOfPointsForMicroPitting")]
        int numberOfPointsForMicroPitting;
        [CALLEMEX.Utility.FileIO.XmlData("TipReliefScuffingOption")]
        TipReliefScuffingOptions tipReliefScuffingOption;
        [CALLEMEX.Utility.FileIO.XmlData("AllowTransverseContactRatioLessThanOne")]
        bool allowTransverseContactRatioLessThanOne;
        [CALLEMEX.Utility.FileIO.XmlData("UseLTCAStressesInGearRating")]
        bool _UseLTCAStressesInGearRating;
        [CALLEMEX.Utility.FileIO.XmlData("DIN3990InternalGearRootFilletRadiusShouldBeEqualToBasicRackRootFilletRadius")]
        bool _DIN3990InternalGearRootFilletRadiusShouldBeEqualToBasicRackRootFilletRadius;
        [CALLEMEX.Utility.FileIO.XmlData("UseAlternatingBendingFactorAccordingToISO6336Part3AnnexB")]
        bool _UseAlternatingBendingFactorAccordingToISO6336Part3AnnexB;
        [CALLEMEX.Utility.FileIO.XmlData("ClipDynamicFactorIfNotInMainResonanceRange")]
        bool _ClipDynamicFactorIfNotInMainResonanceRange;
        /// <summary>
        /// The defaults of 25, 40 and 32 for the three count settings are above the minimum of 10
        /// that their setters enforce.
        /// </summary>
        [CALLEMEX.Utility.FileIO.XmlData("NumberOfPointsForAGMAScuffing")]
        int numberOfPointsForScuffing = 25;
        [CALLEMEX.Utility.FileIO.XmlData("NumberOfLoadStripsForBasicLTCA")]
        int numberOfLoadStripsForBasicLTCA = 40;
        [CALLEMEX.Utility.FileIO.XmlData("NumberOfRotationsForBasicLTCA")]
        int numberOfRotationsForBasicLTCA = 32;
        [CALLEMEX.Utility.FileIO.XmlData("AGMAStressCycleFactorInfluenceFactor")]
        double agmaStressCycleFactorInfluenceFactor = 1d;
        /// <summary>
        /// New instances start at ISO6336_2006. ReadFromXml turns a default enum value left after
        /// loading into ISO6336_1996 instead.
        /// </summary>
        [CALLEMEX.Utility.FileIO.XmlData("RatingMethod")]
        CylindricalGearRatingMethods ratingMethod = CylindricalGearRatingMethods.ISO6336_2006;
        [CALLEMEX.Utility.FileIO.XmlData("IgnoreRimThicknessFactor")]
        bool _IgnoreRimThicknessFactor = true;
        [CALLEMEX.Utility.FileIO.XmlData("ScuffingMethod")]
        ScuffingMethods scuffingMethod = ScuffingMethods.AGMA925A03;
        [CALLEMEX.Utility.FileIO.XmlData("ShowVDIRatingWhenAvailable")]
        bool _ShowVDI2737 = true;
        /// <summary>
        /// One OverridableEnum instance is shared by the whole class. The
        /// VDI2737GeometryCalculationMethod getter rewrites its calculated value and its allowed
        /// values on every read.
        /// </summary>
        [CALLEMEX.Utility.FileIO.XmlData("VDIRatingGeometryMethod")]
        OverridableEnum<CylindricalGearRatingMethods> _VDI2737GeometryCalculationMethod = new OverridableEnum<CylindricalGearRatingMethods>();
        [CALLEMEX.Utility.FileIO.XmlData("UseFaceLoadFactorAtHighestStress")]
        bool _UseFaceLoadFactorAtHighestStress = true;
        [CALLEMEX.Utility.FileIO.XmlData("UseConservativeValueForContactRatioFactorForContactForSpurGears")]
        bool _UseConservativeValueForContactRatioFactorForContactForSpurGears = true;
        [CALLEMEX.Utility.FileIO.XmlData("ApplyApplicationAndDynamicFactorInLTCAByDefault")]
        bool _ApplyApplicationFactorFromRatingSettingsByDefaultInLTCA = true;
        [CALLEMEX.Utility.FileIO.XmlData("UseInterpolatedSinglePairToothContactFactorISOForHCRHelicalGears")]
        bool _UseInterpolatedSinglePairToothContactFactorISOForHCRHelicalGears = true;
        [CALLEMEX.Utility.FileIO.XmlData("AlwaysUseChosenToothThicknessForBendingStrength")]
        bool _AlwaysUseChosenToothThicknessForBendingStrength = true;
        [CALLEMEX.Utility.FileIO.XmlData("ChosenToothThicknessForBendingStrength")]
        ToothThicknesses chosenToothThicknessForBendingStrength = ToothThicknesses.MinimumThickness;
        [CALLEMEX.Utility.FileIO.XmlData("DefaultUserSpecifiedMeanCoefficientOfFrictionFlash")]
        double defaultUserSpecifiedMeanCoefficientOfFrictionFlash = 0.5;

        /// <summary>
        /// Leaves every field at its initializer, so a fresh instance gets the defaults above, for
        /// example 40 load strips and Calculation-only updates for most settings.
        /// </summary>
        public RatingSettings()
        {
        }

        /// <summary>
        /// Passes the source to the base constructor. Nothing here copies fields itself, so any
        /// copying of the values above is done by the base class.
        /// </summary>
        public RatingSettings(RatingSettings other) : base(other)
        {
        }

        /// <summary>
        /// Runs the base read first, then repairs RatingMethod. The default enum value is excluded
        /// from the selectable methods elsewhere, so it must not be left in place after a load.
        /// </summary>
        public override void ReadFromXml(XmlElement element)
        {
            base.ReadFromXml(element);
            // If the loaded data leaves ratingMethod at the enum default, it becomes ISO6336_1996.
            // A loaded DIN3990 or ISO6336_2019 is kept as it is.
            if (ratingMethod == default(CylindricalGearRatingMethods))
            {
                ratingMethod = CylindricalGearRatingMethods.ISO6336_1996;
            }
        }

        /// <summary>
        /// Goes through SharedSettingsStore.Current on every access, so callers get whatever
        /// instance the current store holds for this type.
        /// </summary>
        public static RatingSettings Instance
        {
            get
            {
                return SharedSettingsStore.Current.Get<RatingSettings>();
            }
        }

        /// <summary>
        /// Copies only when HasSameValuesAs reports a difference, and then raises exactly one
        /// change event. If the values are equal, nothing is copied and no event fires.
        /// </summary>
        public override void CopyFrom(CALLEMEXSharedSettings source, UpdateRequirements updateRequirement)
        {
            if (!HasSameValuesAs(source))
            {
                // This is read before the base copy, so the method that was in force beforehand
                // can be compared with the source's method afterwards.
                var oldRatingMethod = RatingMethod;
                base.CopyValuesFrom(source);
                // The cast throws InvalidCastException if source is another settings type. Because
                // it comes after CopyValuesFrom, the copy has already run by then.
                var sourceSettings = (RatingSettings)source;
                if (oldRatingMethod != sourceSettings.RatingMethod)
                {
                    // A changed rating method goes through the overload that carries the old and
                    // new values, like the RatingMethod setter does. The return stops a second,
                    // plain event from being raised as well.
                    base.OnPropertyChanged(updateRequirement, oldRatingMethod, sourceSettings.RatingMethod);
                    return;
                }
                OnPropertyChanged(updateRequirement);
            }
        }

        /// <summary>
        /// Goes through every item in the RatingCache instance and clears its cached values, so no
        /// rating keeps results computed under the previous settings.
        /// </summary>
        protected override void OnSettingsChanged()
        {
            foreach (CachedRating cachedRating in ((CachedItemManager<RatingKey, CachedRating>)RatingCache.Instance).CachedItems)
            {
                ((DynamicReportablePropertyCached)cachedRating).ClearCache();
            }
        }

        /// <summary>
        /// Assigning this value stores it without raising a change event; every other setter here
        /// raises one or delegates to a setter that does.
        /// </summary>
        [ReportableProperty("Show Rating Settings in Report?")]
        public bool ShowSettingsInReport
        {
            get
            {
                return showSettingsInReport;
            }
            set
            {
                showSettingsInReport = value;
            }
        }

        /// <summary>
        /// The minimum of 10 is enforced only when the value differs from the stored one. For
        /// example, 9 throws ArgumentException, leaves the stored 32 unchanged and raises no event,
        /// while 10 is accepted.
        /// </summary>
        [ReportableProperty("Number of Rotations for Basic LTCA", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.MacroGeometry)]
        public int NumberOfRotationsForBasicLTCA
        {
            get
            {
                return numberOfRotationsForBasicLTCA;
            }
            set
            {
                // The equality test comes before the range test, so assigning the current value
                // again neither validates it nor raises an event.
                if (numberOfRotationsForBasicLTCA != value)
                {
                    if (value < 10)
                    {
                        throw new ArgumentException("The minimum number of rotations allowed is 10");
                    }
                    numberOfRotationsForBasicLTCA = value;
                    OnPropertyChanged(DefaultUpdateRequirement);
                }
            }
        }

        /// <summary>
        /// Follows the same rule as the rotation count: a new value below 10 throws before anything
        /// is stored. The default is 40.
        /// </summary>
        [ReportableProperty("Number of Load Strips for Basic LTCA", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.MacroGeometry)]
        public int NumberOfLoadStripsForBasicLTCA
        {
            get
            {
                return numberOfLoadStripsForBasicLTCA;
            }
            set
            {
                if (numberOfLoadStripsForBasicLTCA != value)
                {
                    if (value < 10)
                    {
                        throw new ArgumentException("The minimum number of load strips allowed is 10");
                    }
                    numberOfLoadStripsForBasicLTCA = value;
                    OnPropertyChanged(DefaultUpdateRequirement);
                }
            }
        }

        /// <summary>
        /// Follows the same minimum-of-10 rule. The default is 25 points along the profile.
        /// </summary>
        [ReportableProperty("Number of Points Along Profile for Scuffing Calculation", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.MacroGeometry)]
        public int NumberOfPointsForScuffing
        {
            get
            {
                return numberOfPointsForScuffing;
            }
            set
            {
                if (numberOfPointsForScuffing != value)
                {
                    if (value < 10)
                    {
                        throw new ArgumentException("The minimum number points allowed is 10");
                    }
                    numberOfPointsForScuffing = value;
                    OnPropertyChanged(DefaultUpdateRequirement);
                }
            }
        }

        /// <summary>
        /// Any integer is stored here, and the change event fires only when the value differs. A
        /// fresh instance holds 0, since the field has no initializer.
        /// </summary>
        [ReportableProperty("Number of Points Along Profile for Micropitting Calculation")]
        public int NumberOfPointsForMicroPitting
        {
            get
            {
                return numberOfPointsForMicroPitting;
            }
            set
            {
                if (numberOfPointsForMicroPitting != value)
                {
                    numberOfPointsForMicroPitting = value;
                    OnPropertyChanged(DefaultUpdateRequirement);
                }
            }
        }

        /// <summary>
        /// Hidden from reports when RatingMethod is AGMA2101, as listed in
        /// invalidReportableProperties.
        /// </summary>
        [ReportableProperty("Tip Relief in Scuffing Calculation")]
        public TipReliefScuffingOptions TipReliefScuffingOption
        {
            get
            {
                return tipReliefScuffingOption;
            }
            set
            {
                if (tipReliefScuffingOption != value)
                {
                    tipReliefScuffingOption = value;
                    OnPropertyChanged(DefaultUpdateRequirement);
                }
            }
        }

        /// <summary>
        /// Hidden from reports under AGMA2101. The setter raises a Calculation change only on a
        /// real change.
        /// </summary>
        [System.ComponentModel.Description("Select Method B or C, or select automatically: This will use Method B unless the dynamic factor parameter is less than 3.0 m/s when Method C will be used.ISO 6336Part 1 Section 6.3 or DIN 3990-1:1987Section 5.")]
        [ReportableProperty("Dynamic Factor Method")]
        public DynamicFactorMethods DynamicFactorMethod
        {
            get
            {
                return isoDynamicFactorMethod;
            }
            set
            {
                if (isoDynamicFactorMethod != value)
                {
                    isoDynamicFactorMethod = value;
                    OnPropertyChanged(DefaultUpdateRequirement);
                }
            }
        }

        /// <summary>
        /// This flag defaults to true. It is hidden from reports under DIN3990 and ISO6336_1996.
        /// </summary>
        [System.ComponentModel.Description("When not including the rim thickness factor, the value 1 will be used in calculations in its place.")]
        [ReportableProperty("Include Rim Thickness Factor?")]
        public bool IgnoreRimThicknessFactor
        {
            get { return _IgnoreRimThicknessFactor; }
            set
            {
                if (_IgnoreRimThicknessFactor != value)
                {
                    _IgnoreRimThicknessFactor = value;
                    OnPropertyChanged(DefaultUpdateRequirement);
                }
            }
        }

        /// <summary>
        /// Hidden from reports under AGMA2101, like the other ISO-specific options.
        /// </summary>
        [ReportableProperty("Gear Blank Factor Calculation Option", "CR", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.FatigueStrength)]
        public GearBlankFactorCalculationOptions GearBlankFactorCalculationOption
        {
            get
            {
                return gearBlankFactorCalculationOption;
            }
            set
            {
                if (gearBlankFactorCalculationOption != value)
                {
                    gearBlankFactorCalculationOption = value;
                    OnPropertyChanged(DefaultUpdateRequirement);
                }
            }
        }

        /// <summary>
        /// Hidden from reports under AGMA2101. The default is true.
        /// </summary>
        [ReportableProperty("Use 1.0 for Contact Ratio Factor (Contact) for Spur Gears with Contact Ratio less than 2.0?")]
        public bool UseConservativeValueForContactRatioFactorForContactForSpurGears
        {
            get
            {
                return _UseConservativeValueForContactRatioFactorForContactForSpurGears;
            }
            set
            {
                if (_UseConservativeValueForContactRatioFactorForContactForSpurGears != value)
                {
                    _UseConservativeValueForContactRatioFactorForContactForSpurGears = value;
                    OnPropertyChanged(DefaultUpdateRequirement);
                }
            }
        }

        /// <summary>
        /// The backing field's name mentions only the application factor, but its XmlData key and
        /// this property cover both factors. The default is true.
        /// </summary>
        [System.ComponentModel.Description("Selects the default behaviour (for new designs) for whether the torque used in the tooth contact analysis is multiplied by the application and dynamic factors. The rating methods state that the application and dynamic factor should be applied to the torque before it is used for calculation of the face load factor.")]
        [ReportableProperty("Apply Application and Dynamic Factor by Default?")]
        public bool ApplyApplicationAndDynamicFactorInLTCAByDefault
        {
            get
            {
                return _ApplyApplicationFactorFromRatingSettingsByDefaultInLTCA;
            }
            set
            {
                if (_ApplyApplicationFactorFromRatingSettingsByDefaultInLTCA != value)
                {
                    _ApplyApplicationFactorFromRatingSettingsByDefaultInLTCA = value;
                    OnPropertyChanged(DefaultUpdateRequirement);
                }
            }
        }

        [System.ComponentModel.Description("ISO 6336 states that gear sets with transverse contact ratios less than 1 cannot be rated. Removing this restriction may produce unexpected results.")]
        [ReportableProperty("Allow Transverse Contact Ratio Less Than One?")]
        public bool AllowTransverseContactRatioLessThanOne
        {
            get
            {
                return allowTransverseContactRatioLessThanOne;
            }
            set
            {
                if (allowTransverseContactRatioLessThanOne != value)
                {
                    allowTransverseContactRatioLessThanOne = value;
                    OnPropertyChanged(DefaultUpdateRequirement);
                }
            }
        }

        /// <summary>
        /// Raises a change event on every assignment, even of the same value. The property is
        /// hidden from reports under DIN3990 and every ISO6336 variant. The default is AGMA925A03.
        /// </summary>
        [ReportableProperty("Film Thickness Equation for Scuffing")]
        public ScuffingMethods ScuffingMethod
        {
            get
            {
                return scuffingMethod;
            }
            set
            {
                scuffingMethod = value;
                OnPropertyChanged(DefaultUpdateRequirement);
            }
        }

        public bool RatingMethodIsAGMA2101
        {
            get { return RatingMethod == CylindricalGearRatingMethods.AGMA2101; }
        }

        /// <summary>
        /// Every method other than AGMA2101 and DIN3990 counts as ISO 6336, including the enum
        /// default. So for any RatingMethod, exactly one of these three flags is true.
        /// </summary>
        public bool RatingMethodIsISO6336
        {
            get
            {
                return RatingMethod != CylindricalGearRatingMethods.AGMA2101 && RatingMethod != CylindricalGearRatingMethods.DIN3990;
            }
        }

        public bool RatingMethodIsDIN3990
        {
            get { return RatingMethod == CylindricalGearRatingMethods.DIN3990; }
        }

        /// <summary>
        /// A new EnumWithSelectedValue is built on each read, offering every method except the enum
        /// default. Browsable(false) keeps it out of property grids; RatingMethod is the value it
        /// wraps.
        /// </summary>
        [ReportableProperty("Rating Method")]
        [Browsable(false)]
        public EnumWithSelectedValue<CylindricalGearRatingMethods> RatingMethodWithSelectedValue
        {
            get
            {
                var excludedRatingMethods = new List<CylindricalGearRatingMethods>() { default(CylindricalGearRatingMethods) };
                return new EnumWithSelectedValue<CylindricalGearRatingMethods>(RatingMethod, EnumHelper.AllValuesExcept(excludedRatingMethods));
            }
            set
            {
                // Routes through RatingMethod, so a change made here is raised with its old and
                // new values and with GeometryAndCalculation.
                RatingMethod = value.SelectedItem;
            }
        }

        /// <summary>
        /// Raises the widest update requirement, GeometryAndCalculation, with the old and new
        /// values, and only on a real change. Many getters below read this value, so their results
        /// shift with it.
        /// </summary>
        public CylindricalGearRatingMethods RatingMethod
        {
            get
            {
                return ratingMethod;
            }
            set
            {
                if (ratingMethod != value)
                {
                    var oldValue = ratingMethod;
                    ratingMethod = value;
                    OnPropertyChanged(UpdateRequirements.GeometryAndCalculation, oldValue, value);
                }
            }
        }

        /// <summary>
        /// True when the licensed feature tier matches the method family. ISO6336 and DIN3990 need
        /// the ISO and DIN LTCA tier, and AGMA2101 needs the AGMA LTCA tier. Because the three
        /// method flags cover every value, a false result means only that the matching tier is
        /// unavailable.
        /// </summary>
        public bool LTCARequiredForPercentRatingMaxMethod
        {
            get
            {
                if ((RatingMethodIsISO6336 || RatingMethodIsDIN3990) && ProgramControl.CanUseFeatureTier(ProductFeature.ISOAndDINCylindricalLTCARating))
                {
                    return true;
                }
                else if (RatingMethodIsAGMA2101 && ProgramControl.CanUseFeatureTier(ProductFeature.AGMACylindricalLTCARating))
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// The default of 1 is the top of the range the setter clamps to.
        /// </summary>
        [ReportableProperty("AGMA Stress Cycle Factor Influence Factor", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.MicroGeometry)]
        public double AGMAStressCycleFactorInfluenceFactor
        {
            get
            {
                return agmaStressCycleFactorInfluenceFactor;
            }
            set
            {
                // The value is clamped to the range 0 to 1, so 1.7 is stored as 1 and -0.2 as 0;
                // a change event is raised.
                agmaStressCycleFactorInfluenceFactor = Math.Min(1d, Math.Max(0d, value));
                OnPropertyChanged(DefaultUpdateRequirement);
            }
        }

        /// <summary>
        /// For ISO6336_2006 and ISO6336_2019 the getter always returns MethodB, whatever is stored.
        /// For any other method it returns the stored choice.
        /// </summary>
        [ReportableProperty("Permissible Bending Stress Method")]
        public RatingMethod AGMAIsoBPermissibleBendingStressMethod
        {
            get
            {
                if (RatingMethod == CylindricalGearRatingMethods.ISO6336_2006 || RatingMethod == CylindricalGearRatingMethods.ISO6336_2019)
                {
                    return CALLEMEX.Gears.Rating.Cylindrical.RatingMethod.MethodB;
                }
                else
                {
                    return agmaIsoBPermissibleBendingStressMethod;
                }
            }
            set
            {
                // The comparison is with the stored field, not with the getter's result. So under
                // ISO6336_2006, assigning a new method still stores it and raises an event while
                // reads keep returning MethodB, and the stored value shows again after switching
                // to another method.
                if (agmaIsoBPermissibleBendingStressMethod != value)
                {
                    agmaIsoBPermissibleBendingStressMethod = value;
                    this.OnPropertyChanged(DefaultUpdateRequirement);
                }
            }
        }

        /// <summary>
        /// The checks run in the order AGMA2101, DIN3990, ISO 6336, and the first match gives the
        /// label for the current method.
        /// </summary>
        public string CurrentRatingStandard
        {
            get
            {
                if (RatingMethodIsAGMA2101)
                {
                    return AGMA2101Standard;
                }
                if (RatingMethodIsDIN3990)
                {
                    return DIN3990Standard;
                }
                if (RatingMethodIsISO6336)
                {
                    return ISO6336Standard;
                }
                return VDI2736Standard;
            }
        }

        /// <summary>
        /// Only ISO6336_2019 and ISO6336_2006 get their own labels. Every other value, including
        /// AGMA2101 and DIN3990, falls to the default label.
        /// </summary>
        public string ISO6336Standard
        {
            get
            {
                switch (RatingMethod)
                {
                    case CylindricalGearRatingMethods.ISO6336_2019:
                        return "ISO 6336:2019";
                    case CylindricalGearRatingMethods.ISO6336_2006:
                        return "ISO 6336:2006";
                    default:
                        return "ISO 6336:1996";
                }
            }
        }

        /// <summary>
        /// This label and the two below are fixed strings that do not depend on RatingMethod.
        /// </summary>
        public string DIN3990Standard
        {
            get
            {
                return "DIN 3990:1987";
            }
        }

        public string AGMA2101Standard
        {
            get
            {
                return "AGMA 2101-D04";
            }
        }

        public string VDI2736Standard
        {
            get
            {
                return "VDI 2736:2014";
            }
        }

        protected override string fileName => "RatingSettings";

        /// <summary>
        /// Most setters here pass Calculation. RatingMethod and the two tooth thickness settings
        /// pass GeometryAndCalculation instead.
        /// </summary>
        public override UpdateRequirements DefaultUpdateRequirement
        {
            get { return UpdateRequirements.Calculation; }
        }

        [System.ComponentModel.Description("If this option is selected, stresses calculated in LTCA will be directly compared to the permissible stresses to calculate safety factors in rating. Otherwise the transverse load factors will be used when available.")]
        [ReportableProperty("Use LTCA Stresses In Gear Rating?", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.MicroGeometry)]
        public bool UseLTCAStressesInGearRating
        {
            get
            {
                return _UseLTCAStressesInGearRating;
            }
            set
            {
                if (_UseLTCAStressesInGearRating != value)
                {
                    _UseLTCAStressesInGearRating = value;
                    OnPropertyChanged(DefaultUpdateRequirement);
                }
            }
        }

        /// <summary>
        /// The choice depends only on whether the method is AGMA2101. DIN3990 and every ISO variant
        /// get the list from the ISO scuffing calculation.
        /// </summary>
        public List<ScuffingCoefficientOfFrictionMethods> SupportedScuffingCoefficientOfFrictionMethods
        {
            get
            {
                if (RatingMethod == CylindricalGearRatingMethods.AGMA2101)
                {
                    return AGMAScuffingCalculation.SupportedScuffingCoefficientOfFrictionMethods;
                }
                else
                {
                    return ISOScuffingCalculation.SupportedScuffingCoefficientOfFrictionMethods;
                }
            }
        }

        /// <summary>
        /// AGMA2101 forces this to true on read. Under any other method the stored flag decides.
        /// </summary>
        [System.ComponentModel.Description("If this option is selected, the chosen tooth thickness will always be used for bending strength calculations, otherwise the design tooth thickness (zero backlash) will be used when thickness reduction is less than 0.05 m_n.")]
        [ReportableProperty("Always Use Chosen Tooth Thickness for Bending Strength?", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.MicroGeometry)]
        public bool AlwaysUseChosenToothThicknessForBendingStrength
        {
            get
            {
                // For example, with AGMA2101 and the flag stored as false, the getter returns
                // true. With ISO6336_2006 and the same flag, it returns false.
                return ratingMethod == CylindricalGearRatingMethods.AGMA2101 || _AlwaysUseChosenToothThicknessForBendingStrength;
            }
            set
            {
                if (_AlwaysUseChosenToothThicknessForBendingStrength != value)
                {
                    _AlwaysUseChosenToothThicknessForBendingStrength = value;
                    // Tooth thickness choices pass GeometryAndCalculation rather than the default
                    // Calculation requirement.
                    OnPropertyChanged(UpdateRequirements.GeometryAndCalculation);
                }
            }
        }

        /// <summary>
        /// This stays reportable under AGMA2101, where the flag above is forced on, so this choice
        /// is the one that applies there.
        /// </summary>
        [ReportableProperty("Chosen Tooth Thickness for Bending Strength", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.MicroGeometry)]
        public ToothThicknesses ChosenToothThicknessForBendingStrength
        {
            get
            {
                return chosenToothThicknessForBendingStrength;
            }
            set
            {
                if (chosenToothThicknessForBendingStrength != value)
                {
                    chosenToothThicknessForBendingStrength = value;
                    OnPropertyChanged(UpdateRequirements.GeometryAndCalculation);
                }
            }
        }

        /// <summary>
        /// Raises a change event on every assignment. When the value is false,
        /// invalidReportableProperties hides VDI2737GeometryCalculationMethod.
        /// </summary>
        [System.ComponentModel.Description("VDI 2737 is available for annulus gears with 2 or more planets.")]
        [ReportableProperty("Show VDI Rating When Available?")]
        public bool ShowVDI2737
        {
            get
            {
                return _ShowVDI2737;
            }
            set
            {
                _ShowVDI2737 = value;
                OnPropertyChanged(DefaultUpdateRequirement);
            }
        }

        /// <summary>
        /// Each read refreshes the shared instance's calculated value and allowed values from the
        /// current RatingMethod before returning that same object.
        /// </summary>
        [ReportableProperty("VDI Rating Geometry Calculation Method")]
        public OverridableEnum<CylindricalGearRatingMethods> VDI2737GeometryCalculationMethod
        {
            get
            {
                _VDI2737GeometryCalculationMethod.CalculatedValue = VDI2737GeometryCalculationMethodValue;
                _VDI2737GeometryCalculationMethod.SetPossibleValues(PossibleVDI2737GeometryCalculationMethods.ToList());
                return _VDI2737GeometryCalculationMethod;
            }
            set
            {
                // A value overridden in the same way as the stored one changes nothing and raises
                // no event.
                if (_VDI2737GeometryCalculationMethod.EquallyOverriddenAs(value))
                {
                    return;
                }
                // An override holding the enum default is replaced with the calculated method. For
                // example, under AGMA2101 it becomes ISO6336_2006, which then passes the check
                // below. This writes into the caller's object.
                if (value.Overridden && value.OverrideValue == default(CylindricalGearRatingMethods))
                {
                    value.OverrideValue = VDI2737GeometryCalculationMethodValue;
                }
                // Throws ArgumentException for the enum default or AGMA2101, the two values
                // PossibleVDI2737GeometryCalculationMethods leaves out.
                if (!PossibleVDI2737GeometryCalculationMethods.Contains((CylindricalGearRatingMethods)value))
                {
                    throw new ArgumentException(value + " is not permitted for VDI geometry calculation");
                }
                // The passed instance itself replaces the shared one, so later getter reads update
                // that caller's object.
                _VDI2737GeometryCalculationMethod = value;
                OnPropertyChanged(DefaultUpdateRequirement);
            }
        }

        /// <summary>
        /// Follows RatingMethod, except that AGMA2101 maps to ISO6336_2006 because AGMA2101 is not
        /// allowed for VDI geometry.
        /// </summary>
        private CylindricalGearRatingMethods VDI2737GeometryCalculationMethodValue
        {
            get
            {
                if (RatingMethod == CylindricalGearRatingMethods.AGMA2101)
                {
                    return CylindricalGearRatingMethods.ISO6336_2006;
                }
                else
                {
                    return RatingMethod;
                }
            }
        }

        /// <summary>
        /// Every enum value except the default and AGMA2101. A new enumeration is built on each
        /// access.
        /// </summary>
        private static IEnumerable<CylindricalGearRatingMethods> PossibleVDI2737GeometryCalculationMethods
        {
            get
            {
                return EnumHelper.AllValuesExcept(new[]
                {
                    default(CylindricalGearRatingMethods),
                    CylindricalGearRatingMethods.AGMA2101
                });
            }
        }


        /// <summary>
        /// Raises a change event on every assignment. The default is true.
        /// </summary>
        [System.ComponentModel.Description("The alternative is to use the point of highest Force per unit length to calculate the Face Load Factor.")]
        [ReportableProperty("Use Point of Highest Stress to Calculate Face Load Factor?")]
        public bool UseFaceLoadFactorAtHighestStress
        {
            get
            {
                return _UseFaceLoadFactorAtHighestStress;
            }
            set
            {
                _UseFaceLoadFactorAtHighestStress=value;
                OnPropertyChanged(DefaultUpdateRequirement);
            }
        }

        /// <summary>
        /// Raises a change event on every assignment. The property is hidden from reports under
        /// AGMA2101, DIN3990 and ISO6336_1996.
        /// </summary>
        [System.ComponentModel.Description("For LCR gears, when the axial contact ratio is above 1, the single pair tooth contact factor will be 1 and for LACR gears, the value is interpolated between 1 and the value for spur gears. For HCR gears (Transverse contact ratio > 2), Section 6.3 applies the calculation of contact stress to the inner point of two pair tooth contact. When interpolating, HCR LACR gears will be interpolated between the value from Section 6.3 and 1. For helical HCR gears with an axial contact ratio above 1 the single pair tooth contact factor will be 1.")]
        [ReportableProperty("Use Interpolated Single Pair Tooth Contact Factor For HCR Helical Gears?")]
        public bool UseInterpolatedSinglePairToothContactFactorISOForHCRHelicalGears
        {
            get
            {
                return _UseInterpolatedSinglePairToothContactFactorISOForHCRHelicalGears;
            }
            set
            {
                _UseInterpolatedSinglePairToothContactFactorISOForHCRHelicalGears = value;
                OnPropertyChanged(DefaultUpdateRequirement);
            }
        }

        /// <summary>
        /// Reads true only when RatingMethod is DIN3990 and the stored flag is set. Under any other
        /// method it reads false whatever is stored.
        /// </summary>
        [System.ComponentModel.Description("DIN 3990:1987 for internal gears uses ρ<sub>F2</sub> = ρ<sub>fp2</sub>/2. According to DIN 3990:1987 ρ<sub>F2</sub> = ρ<sub>fp2</sub> can be used if it is a full radius. If this option is selected, the gear root fillet radius is always equal to basic rack root fillet radius and would use the same definition as ISO 6336:1996.")]
        [ReportableProperty("Internal Gear Root Fillet Radius is Always Equal to Basic Rack Root Fillet Radius?")]
        public bool DIN3990InternalGearRootFilletRadiusShouldBeEqualToBasicRackRootFilletRadius
        {
            get
            {
                return ratingMethod == CylindricalGearRatingMethods.DIN3990 && _DIN3990InternalGearRootFilletRadiusShouldBeEqualToBasicRackRootFilletRadius;
            }
            set
            {
                _DIN3990InternalGearRootFilletRadiusShouldBeEqualToBasicRackRootFilletRadius = value;
                OnPropertyChanged(DefaultUpdateRequirement);
            }
        }

        /// <summary>
        /// Stores any value with no range check and raises a change event on every assignment. The
        /// default is 0.5.
        /// </summary>
        [System.ComponentModel.Description("Scuffing - Flash Temperature Method. This is the coefficient of friction, as required by the flash temperature method, just before the transition at incipient scuffing. A default value of 0.5 is used as a conservative estimate as suggested in ISO/TR 13989-1:2000 Section 4.3. According to ISO/TR 13989-1:2000 accurate coefficient of friction is between 0.25 and 0.35, dependent on the lubricant.")]
        [ReportableProperty("Mean Coefficient Of Friction - Flash Temperature Method", "&mu;<sub>m</sub>", CALLEMEX.MastaAPIUtility.UnitsAndMeasurements.MeasurementType.MicroGeometry)]
        public double DefaultUserSpecifiedMeanCoefficientOfFrictionFlash
        {
            get
            {
                return defaultUserSpecifiedMeanCoefficientOfFrictionFlash;
            }
            set
            {
                defaultUserSpecifiedMeanCoefficientOfFrictionFlash = value;
                OnPropertyChanged(DefaultUpdateRequirement);
            }
        }

        #region IReportable Members

        /// <summary>
        /// Yields the base class's entries first, then the properties hidden for the current rating
        /// method. Each entry is a lambda naming a property, and the lists mirror the getters that
        /// force or ignore values for that method.
        /// </summary>
        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (var item in base.invalidReportableProperties)
                {
                    yield return item;
                }
                // AlwaysUseChosenToothThicknessForBendingStrength is hidden because the getter
                // forces it to true under AGMA2101. The rest of this list is made up of
                // ISO-specific options.
                if (ratingMethod == CylindricalGearRatingMethods.AGMA2101)
                {
                    yield return () => AlwaysUseChosenToothThicknessForBendingStrength;
                    yield return () => DynamicFactorMethod;
                    yield return () => GearBlankFactorCalculationOption;
                    yield return () => TipReliefScuffingOption;
                    yield return () => AGMAIsoBPermissibleBendingStressMethod;
                    yield return () => UseConservativeValueForContactRatioFactorForContactForSpurGears;
                    yield return () => UseInterpolatedSinglePairToothContactFactorISOForHCRHelicalGears;
                    yield return () => UseAlternatingBendingFactorAccordingToISO6336Part3AnnexB;
                }
                else if (ratingMethod == CylindricalGearRatingMethods.DIN3990
                    || ratingMethod == CylindricalGearRatingMethods.ISO6336_1996)
                {
                    // DIN3990 and ISO6336_1996 share one list: rim thickness, interpolated single
                    // pair factor and scuffing film equation.
                    yield return () => IgnoreRimThicknessFactor;
                    yield return () => UseInterpolatedSinglePairToothContactFactorISOForHCRHelicalGears;
                    yield return () => ScuffingMethod;
                }
                else if (ratingMethod == CylindricalGearRatingMethods.ISO6336_2006)
                {
                    // The bending stress method is hidden under ISO6336_2006 and ISO6336_2019
                    // because its getter always returns MethodB for them.
                    yield return () => AGMAIsoBPermissibleBendingStressMethod;
                    yield return () => ScuffingMethod;
                }
                else if (ratingMethod == CylindricalGearRatingMethods.ISO6336_2019)
                {
                    yield return () => AGMAIsoBPermissibleBendingStressMethod;
                    yield return () => ScuffingMethod;
                    // This is hidden because the getter forces it to true under ISO6336_2019.
                    yield return () => ClipDynamicFactorIfNotInMainResonanceRange;
                }
                // Matches the getter, which reads false under every method other than DIN3990.
                if (ratingMethod != CylindricalGearRatingMethods.DIN3990)
                {
                    yield return () => DIN3990InternalGearRootFilletRadiusShouldBeEqualToBasicRackRootFilletRadius;
                }
                if (ShowVDI2737 == false)
                {
                    // Only the global enable/disable VDI2737 flag needs to be saved. All other VDI2737 settings
                    // must be hidden.
                    yield return () => VDI2737GeometryCalculationMethod;
                }
            }
        }

        #endregion

        #region ISO 6336-2019 Settings

        /// <summary>
        /// ISO6336_2019 forces this to true on read. Under any other method the stored flag
        /// decides. The setter raises a Calculation change on every assignment.
        /// </summary>
        [System.ComponentModel.Description("If the ISO 6336 Dynamic Factor would give a value greater than 2, and the mesh is not operating in its main resonance range, then this option will clip the dynamic factor to 2.")]
        [ReportableProperty("Limit Dynamic Factor if Not in Main Resonance Range by Default?")]
        public bool ClipDynamicFactorIfNotInMainResonanceRange
        {
            get
            {
                return ratingMethod == CylindricalGearRatingMethods.ISO6336_2019 || _ClipDynamicFactorIfNotInMainResonanceRange;
            }
            set
            {
                _ClipDynamicFactorIfNotInMainResonanceRange = value;
                OnPropertyChanged(UpdateRequirements.Calculation);
            }
        }


        /// <summary>
        /// Reads true only when the stored flag is set and the ISO6336_2019 feature tier is
        /// available. The property is hidden from reports under AGMA2101.
        /// </summary>
        [ReportableProperty("Use Alternating Bending Factor According to ISO 6336:2006 Part 3 Annex B?", ProductFeature.ISO6336_2019)]
        public bool UseAlternatingBendingFactorAccordingToISO6336Part3AnnexB
        {
            get { return _UseAlternatingBendingFactorAccordingToISO6336Part3AnnexB && ProgramControl.CanUseFeatureTier(ProductFeature.ISO6336_2019); }
            set
            {
                _UseAlternatingBendingFactorAccordingToISO6336Part3AnnexB = value;
                OnPropertyChanged(UpdateRequirements.Calculation);
            }
        }
        #endregion
    }
}

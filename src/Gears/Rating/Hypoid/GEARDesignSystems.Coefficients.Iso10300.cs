using System.ComponentModel;

namespace CALLEMEX.Gears.Rating.Hypoid
{
    /// <summary>
    /// The hypoid rating method
    /// </summary>
    [Description("Hypoid Rating Method")]
    public enum HypoidRatingMethod
    {
        /// <summary>
        /// Gleason
        /// </summary>
        [Description("Gleason")]
        Gleason = 0,

        /// <summary>
        /// ISO 10300:2014
        /// </summary>
        [Description("ISO 10300:2014")]
        ISO = 1
    }
}
namespace CALLEMEX.Gears.Rating.Iso10300
{
    /// <summary>
    /// The calculation method of the general load factors
    /// </summary>
    [Description("General Load Factor Calculation Method")]
    public enum GeneralLoadFactorCalculationMethod
    {
        /// <summary>
        /// Method B
        /// </summary>
        [Description("Method B")]
        MethodB = 0,

        /// <summary>
        /// Method C
        /// </summary>
        [Description("Method C")]
        MethodC = 1
    }

    /// <summary>
    /// The ISO 10300 rating method
    /// </summary>
    [Description("ISO 10300 Rating Method")]
    public enum ISO10300RatingMethod
    {
        /// <summary>
        /// Method B1
        /// </summary>
        [Description("Method B1")]
        B1 = 0,

        /// <summary>
        /// Method B2
        /// </summary>
        [Description("Method B2")]
        B2 = 1
    }

    /// <summary>
    /// The finishing methods
    /// </summary>
    [Description("ISO 10300 Finishing Methods")]
    public enum Iso10300FinishingMethods
    {
        /// <summary>
        /// None
        /// </summary>
        [Description("None")]
        None = 0,

        /// <summary>
        /// Lapped
        /// </summary>
        [Description("Lapped")]
        Lapped = 1,

        /// <summary>
        /// Ground
        /// </summary>
        [Description("Ground")]
        Ground = 2,

        /// <summary>
        /// Hard cut
        /// </summary>
        [Description("Hard Cut")]
        HardCut = 3
    }

    /// <summary>
    /// The mounting conditions of pinion and wheel
    /// </summary>
    [Description("Mounting Conditions Of Pinion And Wheel")]
    public enum MountingConditionsOfPinionAndWheel
    {
        /// <summary>
        /// Neither member cantilever mounted
        /// </summary>
        [Description("Neither Member Cantilever Mounted")]
        NeitherMemberCantileverMounted = 0,

        /// <summary>
        /// One member cantilever mounted
        /// </summary>
        [Description("One Member Cantilever Mounted")]
        OneMemberCantileverMounted = 1,

        /// <summary>
        /// Both members cantilever mounted
        /// </summary>
        [Description("Both Member Cantilever Mounted")]
        BothMemberCantileverMounted = 2
    }

    /// <summary>
    /// The calculation method of the pitting factors
    /// </summary>
    [Description("Pitting Factor Calculation Method")]
    public enum PittingFactorCalculationMethod
    {
        /// <summary>
        /// Method B
        /// </summary>
        [Description("Method B")]
        MethodB = 0,

        /// <summary>
        /// Method C
        /// </summary>
        [Description("Method C")]
        MethodC = 1
    }

    /// <summary>
    /// The profile crowning setting
    /// </summary>
    [Description("Profile Crowning Setting")]
    public enum ProfileCrowningSetting
    {
        /// <summary>
        /// Low profile crowning, automotive gears
        /// </summary>
        [Description("Profile Crowning Low (Automotive Gears)")]
        Low = 0,

        /// <summary>
        /// High profile crowning, industrial gears
        /// </summary>
        [Description("Profile Crowning High (Industrial Gears)")]
        High = 1
    }

    /// <summary>
    /// How the contact pattern is verified
    /// </summary>
    [Description("Verification Of Contact Pattern")]
    public enum VerificationOfContactPattern
    {
        /// <summary>
        /// For each gear set in its housing under full load
        /// </summary>
        [Description("For Each Gear Set In Its Housing Under Full Load")]
        ForEachGearSetInItsHousingUnderFullLoad = 0,

        /// <summary>
        /// For each gear set under light test load
        /// </summary>
        [Description("For Each Gear Set Under Light Test Load")]
        ForEachGearSetUnderLightTestLoad = 1,

        /// <summary>
        /// For a sample gear set and estimated for full load
        /// </summary>
        [Description("For A Sample Gear Set And Estimated For Full Load")]
        ForASampleGearSetAndEstimatedForFullLoad = 2
    }
}

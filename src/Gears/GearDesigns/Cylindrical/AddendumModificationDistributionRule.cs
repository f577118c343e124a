namespace CALLEMEX.Gears.GearDesigns.Cylindrical
{
    using System.ComponentModel;

    /// <summary>
    /// Addendum Modification Distribution Rule
    /// </summary>
    [Description("Addendum Modification Distribution Rule")]
    public enum AddendumModificationDistributionRule
    {
        /// <summary>
        /// User-Specified
        /// </summary>
        [Description("User-Specified")]
        UserSpecified = 0,

        /// <summary>
        /// Zero Pinion
        /// </summary>
        [Description("Zero Pinion Profile Shift Coefficient")]
        ZeroPinion,

        /// <summary>
        /// General Applications
        /// </summary>
        [Description("General Applications")]
        GeneralApplications,

        /// <summary>
        /// Equal Bending Strength
        /// </summary>
        [Description("Equal Bending Strength")]
        EqualBendingStrength,

        /// <summary>
        /// Balanced Slide Roll Ratios
        /// </summary>
        [Description("Balance Slide Roll Ratios")]
        BalanceSlideRollRatios,

        /// <summary>
        /// Increasing Speed
        /// </summary>
        [Description("Increasing Speed")]
        IncreasingSpeed,

        /// <summary>
        /// Avoid Undercut
        /// </summary>
        [Description("Avoid Undercut")]
        AvoidUndercut
    }
}

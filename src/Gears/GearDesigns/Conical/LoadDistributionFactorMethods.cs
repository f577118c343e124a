namespace CALLEMEX.Gears.GearDesigns.Conical
{
    using System.ComponentModel;

    /// <summary>
    /// Load Distribution Factor Methods
    /// </summary>
    [Description("Load Distribution Factor Methods")]
    public enum LoadDistributionFactorMethods
    {
        /// <summary>
        /// From Misalignment
        /// </summary>
        [Description("Calculate from Misalignment")]
        FromMisalignment = 0,

        /// <summary>
        /// From Table
        /// </summary>
        [Description("Determined From Application and Mounting")]
        FromTable,

        /// <summary>
        /// User Specified
        /// </summary>
        [Description("Specified")]
        UserSpecified
    }
}

namespace CALLEMEX.Gears.GearDesigns.Bevel
{
    using System;
    using System.ComponentModel;

    /// <summary>
    /// Edge Radius Type
    /// </summary>
    [Description("Edge Radius Type")]
    public enum EdgeRadiusType
    {
        /// <summary>
        /// User Specified
        /// </summary>
        [Description("User-Specified")]
        UserSpecified = 0,

        /// <summary>
        /// Calculate Max value
        /// </summary>
        [Description("Calculated Maximum")]
        CalculatedMax,
    }
}

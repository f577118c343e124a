namespace CALLEMEX.Gears.GearDesigns.Conical
{
    using System.ComponentModel;

    /// <summary>
    /// Backlash Distribution Rule
    /// </summary>
    [Description("Backlash Distribution Rule")]
    public enum BacklashDistributionRule
    {
        /// <summary>
        /// Auto
        /// </summary>
        [Description("Auto")]
        Auto = 0,

        /// <summary>
        /// All on Pinion
        /// </summary>
        [Description("All on Pinion")]
        AllOnPinion,
        
        /// <summary>
        /// All on Wheel
        /// </summary>
        [Description("All on Wheel")]
        AllOnWheel,

        /// <summary>
        /// Distributed Equal
        /// </summary>
        [Description("Distributed Equally")]
        DistributedEqually
    }
}

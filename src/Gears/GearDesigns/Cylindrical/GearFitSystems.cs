namespace CALLEMEX.Gears.GearDesigns.Cylindrical
{
    using System.ComponentModel;

    /// <summary>
    /// The gear fit systems available
    /// </summary>
    [Description("Gear Fit Systems")]
    public enum GearFitSystems
    {
        /// <summary>
        /// No gear fit system
        /// </summary>
        [Description("None")]
        None = 0,

        /// <summary>
        /// The DIN 3967:1978 system
        /// </summary>
        [Description("DIN 3967:1978")]
        DIN3967
    }
}

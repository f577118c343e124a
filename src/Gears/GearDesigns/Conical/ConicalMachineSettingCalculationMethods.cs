namespace CALLEMEX.Gears.GearDesigns.Conical
{
    using System.ComponentModel;

    /// <summary>
    /// Conical Machine Setting Calculation Methods
    /// </summary>
    [Description("Conical Machine Setting Calculation Methods")]
    public enum ConicalMachineSettingCalculationMethods
    {
        /// <summary>
        /// Gleason
        /// </summary>
        [Description("Gleason")]
        Gleason,

        /// <summary>
        /// CALLEMEX
        /// </summary>
        [Description("CALLEMEX")]
        CALLEMEX,

        /// <summary>
        /// Specify
        /// </summary>
        [Description("Specified")]
        Specified
    }
}

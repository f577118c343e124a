namespace CALLEMEX.Gears.GearDesigns.Bevel
{
    using System.ComponentModel;

    /// <summary>
    /// Driven Machine Characteristic Gleason
    /// </summary>
    [Description("Driven Machine Characteristic Gleason")]
    public enum DrivenMachineCharacteristicGleason
    {
        /// <summary>
        /// Uniform
        /// </summary>
        [Description("Uniform")]
        Uniform,

        /// <summary>
        /// Medium shock
        /// </summary>
        [Description("Medium Shock")]
        MediumShock,

        /// <summary>
        /// Heavy shock
        /// </summary>
        [Description("Heavy Shock")]
        HeavyShock
    }
}

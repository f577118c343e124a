namespace CALLEMEX.Gears.GearDesigns.Bevel
{
    using System.ComponentModel;

    /// <summary>
    /// Machine Characteristic AGMA Klingelnberg
    /// </summary>
    [Description("Machine Characteristic AGMA Klingelnberg")]
    public enum MachineCharacteristicAGMAKlingelnberg
    {
        /// <summary>
        /// Uniform
        /// </summary>
        [Description("Uniform")]
        Uniform,

        /// <summary>
        /// Light shock
        /// </summary>
        [Description("Light Shock")]
        LightShock,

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

namespace CALLEMEX.Gears.GearDesigns.Bevel
{
    using System.ComponentModel;

    /// <summary>
    /// Prime Mover Characteristic Gleason
    /// </summary>
    [Description("Prime Mover Characteristic Gleason")]
    public enum PrimeMoverCharacteristicGleason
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
        MediumShock 
    }
}

namespace CALLEMEX.Gears
{
    using System.ComponentModel;

    /// <summary>
    /// Spiral Bevel Tooth Taper
    /// </summary>
    [Description("Spiral Bevel Tooth Taper")]
    public enum SpiralBevelToothTaper
    {
        /// <summary>
        /// Pinion and the wheel roll tangent
        /// </summary>
        [Description("Duplex (DPLX)")]
        Duplex,

        /// <summary>
        /// Cutter point distance and same depth
        /// </summary>
        [Description("Standard (STD)")]
        Standard,

        /// <summary>
        /// Use a tilted root lined for taper
        /// </summary>
        [Description("Tilted Root Line (TRL)")]
        TiltedRootLine,

        /// <summary>
        /// None of the above, these values are from a user-specified method
        /// </summary>
        [Description("User-Specified")]
        UserSpecified
    }
}

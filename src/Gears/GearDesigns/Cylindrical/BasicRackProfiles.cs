namespace CALLEMEX.Gears.GearDesigns.Cylindrical
{
    using System.ComponentModel;

    /// <summary>
    /// Basic rack profiles
    /// </summary>
    [Description("Basic Rack Profiles")]
    public enum BasicRackProfiles
    {
        /// <summary>
        /// ISO 53 Profile A
        /// </summary>
        [Description("ISO 53 Profile A")]
        ISO53ProfileA = 0,

        /// <summary>
        /// ISO 53 Profile B
        /// </summary>
        [Description("ISO 53 Profile B")]
        ISO53ProfileB = 1,

        /// <summary>
        /// ISO 53 Profile C
        /// </summary>
        [Description("ISO 53 Profile C")]
        ISO53ProfileC,

        /// <summary>
        /// ISO 53 Profile D
        /// </summary>
        [Description("ISO 53 Profile D")]
        ISO53ProfileD,

        /// <summary>
        /// Custom
        /// </summary>
        [Description("Custom")]
        Custom
    }
}

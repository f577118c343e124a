namespace CALLEMEX.Gears
{
    using System.ComponentModel;

    /// <summary>
    /// Spiral Bevel Root Line Tilt
    /// </summary>
    [Description("Spiral Bevel Root Line Tilt")]
    public enum SpiralBevelRootLineTilt
    {
        /// <summary>
        /// About the mean point of the tooth,
        /// </summary>
        [Description("About Mean Point")]
        AboutMeanPoint,

        /// <summary>
        /// About the large end of the tooth
        /// </summary>
        [Description("About Large End")]
        AboutLargeEnd
    }
}

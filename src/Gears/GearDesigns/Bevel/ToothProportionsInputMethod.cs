namespace CALLEMEX.Gears.GearDesigns.Bevel
{
    using System.ComponentModel;

    /// <summary>
    /// Tooth Proportions Input Method
    /// </summary>
    [Description("Tooth Proportions Input Method")]
    public enum ToothProportionsInputMethod
    {
        /// <summary>
        /// Direct Dimensional Input
        /// </summary>
        [Description("Direct Dimensional Input")]
        DirectDimensionalInput = 0,

        /// <summary>
        /// Addendum and Depth Factors
        /// </summary>
        [Description("Addendum/Depth Factors")]
        AddendumAndDepthFactors,

        /// <summary>
        /// Gleason Factors (Old)
        /// </summary>
        [Description("Gleason Factors (old)")]
        OldGleasonFactors
    }
}

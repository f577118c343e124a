namespace CALLEMEX.Gears.GearDesigns.Conical
{
    using System;
    using System.ComponentModel;

    /// <summary>
    /// Cutter Blade Type
    /// </summary>
    [Description("Cutter Blade Type")]
    public enum CutterBladeType
    {
        /// <summary>
        /// Straigh
        /// </summary>
        [Description("Straight")]
        Straight,

        /// <summary>
        /// Circular Arc
        /// </summary>
        [Description("Circular Arc")]
        CircularArc,

        /// <summary>
        /// Parabloic
        /// </summary>
        [Description("Parabolic")]
        Parabolic
    }
}

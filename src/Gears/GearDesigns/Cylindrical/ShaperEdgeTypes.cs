namespace CALLEMEX.Gears.GearDesigns.Cylindrical
{
    using System;
    using System.ComponentModel;

    /// <summary>
    /// Shaper Edge Types
    /// </summary>
    [Description("Shaper Edge Types")]
    public enum ShaperEdgeTypes
    {
        /// <summary>
        /// Single circle
        /// </summary>
        [Description("Single Circle")]
        SingleCircle = 0,

        /// <summary>
        /// Catmull-Rom Spline function
        /// </summary>
        [Description("Catmull-Rom Spline")]
        CatmullRomSpline
    }
}

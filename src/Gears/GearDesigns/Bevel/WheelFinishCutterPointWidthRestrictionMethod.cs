namespace CALLEMEX.Gears.GearDesigns.Bevel
{
    using System.ComponentModel;

    /// <summary>
    /// Wheel Finish Cutter Point Width Restriction Method
    /// </summary>
    [Description("Wheel Finish Cutter Point Width Restriction Method")]
    public enum WheelFinishCutterPointWidthRestrictionMethod
    {
        /// <summary>
        /// None
        /// </summary>
        [Description("None")]
        None,

        /// <summary>
        /// To Nearest 0.1 
        /// </summary>
        [Description("To Nearest 0.1 mm")]
        ToNearestPoint1Millimetre,

        /// <summary>
        /// To Nearest 0.005 inches 
        /// </summary>
        [Description("To Nearest 0.005 inches")]
        ToNearest5MilliInch
    }
}

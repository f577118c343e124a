namespace CALLEMEX.Gears.GearDesigns.Conical
{
    using System.ComponentModel;

    /// <summary>
    /// Cutter Gauge Lengths
    /// </summary>
    [Description("Cutter Gauge Lengths")]
    public enum CutterGaugeLengths
    {
        /// <summary>
        /// 114.3mm
        /// </summary>
        [Description("114.3mm")]
        Value114_3,
        /// <summary>
        /// 92.075mm
        /// </summary>
        [Description("92.075mm")]
        Value92_075
    }
}

namespace CALLEMEX.Gears.GearDesigns.Cylindrical
{
    using System.ComponentModel;

    /// <summary>
    /// DIN 3967 Tolerance Series
    /// </summary>
    [Description("DIN 3967 Tolerance Series")]
    public enum DIN3967ToleranceSeries
    {
        /// <summary>
        /// Series 21
        /// </summary>
        [Description("21")]
        _21 = 21,

        /// <summary>
        /// Series 22
        /// </summary>
        [Description("22")]
        _22 = 22,

        /// <summary>
        /// Series 23
        /// </summary>
        [Description("23")]
        _23 = 23,

        /// <summary>
        /// Series 24
        /// </summary>
        [Description("24")]
        _24 = 24,

        /// <summary>
        /// Series 25
        /// </summary>
        [Description("25")]
        _25 = 25,

        /// <summary>
        /// Series 26
        /// </summary>
        [Description("26")]
        _26 = 26,

        /// <summary>
        /// Series 27
        /// </summary>
        [Description("27")]
        _27 = 27,

        /// <summary>
        /// Series 28
        /// </summary>
        [Description("28")]
        _28 = 28,

        /// <summary>
        /// Series 29
        /// </summary>
        [Description("29")]
        _29 = 29,

        /// <summary>
        /// Series 30
        /// </summary>
        [Description("30")]
        _30 = 30
    }
}

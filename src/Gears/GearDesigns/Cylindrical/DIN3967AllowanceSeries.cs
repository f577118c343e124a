namespace CALLEMEX.Gears.GearDesigns.Cylindrical
{
    using System.ComponentModel;

    /// <summary>
    /// DIN 3967 Allowance series.
    /// </summary>
    [Description("DIN 3967 Allowance Series")]
    public enum DIN3967AllowanceSeries
    {
        /// <summary>
        /// Series a
        /// </summary>
        [Description("a")]
        a = 0,

        /// <summary>
        /// Series ab
        /// </summary>
        [Description("ab")]
        ab = 1,

        /// <summary>
        /// Series b
        /// </summary>
        [Description("b")]
        b = 2,

        /// <summary>
        /// Series bc
        /// </summary>
        [Description("bc")]
        bc = 3,

        /// <summary>
        /// Series c
        /// </summary>
        [Description("c")]
        c = 4,

        /// <summary>
        /// Series cd
        /// </summary>
        [Description("cd")]
        cd = 5,

        /// <summary>
        /// Series d
        /// </summary>
        [Description("d")]
        d = 6,

        /// <summary>
        /// Series e
        /// </summary>
        [Description("e")]
        e = 7,

        /// <summary>
        /// Series f
        /// </summary>
        [Description("f")]
        f = 8,

        /// <summary>
        /// Series g
        /// </summary>
        [Description("g")]
        g = 9,

        /// <summary>
        /// Series h
        /// </summary>
        [Description("h")]
        h = 10
    }
}

namespace CALLEMEX.Gears.GearDesigns.Conical
{
    using System.ComponentModel;

    /// <summary>
    /// Classifies the topreng letters for bevel gears.
    /// </summary>
    [Description("Toprem Letter")]
    public enum TopremLetter
    {
        /// <summary>
        /// F
        /// </summary>
        [Description("F")]
        F = 0,

        /// <summary>
        /// E
        /// </summary>
        [Description("E")]
        E = 1,

        /// <summary>
        /// C
        /// </summary>
        [Description("C")]
        C = 2,

        /// <summary>
        /// B
        /// </summary>
        [Description("B")]
        B = 3,

        /// <summary>
        /// A
        /// </summary>
        [Description("A")]
        A = 4,

        /// <summary>
        /// Z
        /// </summary>
        [Description("Z")]
        Z = 5,

        /// <summary>
        /// W
        /// </summary>
        [Description("W")]
        W = 6,

        /// <summary>
        /// M
        /// </summary>
        [Description("M")]
        M = 7,

        /// <summary>
        /// FY
        /// </summary>
        [Description("FY")]
        FY = 8,

        /// <summary>
        /// EY
        /// </summary>
        [Description("EY")]
        EY = 9,

        /// <summary>
        /// CY
        /// </summary>
        [Description("CY")]
        CY = 10,

        /// <summary>
        /// BY
        /// </summary>
        [Description("BY")]
        BY = 11,

        /// <summary>
        /// AY
        /// </summary>
        [Description("AY")]
        AY = 12,

        /// <summary>
        /// FH
        /// </summary>
        [Description("FH")]
        FH = 13,

        /// <summary>
        /// EH
        /// </summary>
        [Description("EH")]
        EH = 14,

        /// <summary>
        /// CH
        /// </summary>
        [Description("CH")]
        CH = 15,

        /// <summary>
        /// BH
        /// </summary>
        [Description("BH")]
        BH = 16,

        /// <summary>
        /// AH
        /// </summary>
        [Description("AH")]
        AH = 17,

        /// <summary>
        /// ZH
        /// </summary>
        [Description("ZH")]
        ZH = 18,

        /// <summary>
        /// WH
        /// </summary>
        [Description("WH")]
        WH = 19,

        /// <summary>
        /// MH
        /// </summary>
        [Description("MH")]
        MH = 20,

        /// <summary>
        /// FJ
        /// </summary>
        [Description("FJ")]
        FJ = 21,

        /// <summary>
        /// EJ
        /// </summary>
        [Description("EJ")]
        EJ = 22,

        /// <summary>
        /// CJ
        /// </summary>
        [Description("CJ")]
        CJ = 23,

        /// <summary>
        /// BJ
        /// </summary>
        [Description("BJ")]
        BJ = 24,

        /// <summary>
        /// AJ
        /// </summary>
        [Description("AJ")]
        AJ = 25,

        /// <summary>
        /// ZJ
        /// </summary>
        [Description("ZJ")]
        ZJ = 26,

        /// <summary>
        /// WJ
        /// </summary>
        [Description("WJ")]
        WJ = 27,

        /// <summary>
        /// MJ
        /// </summary>
        [Description("MJ")]
        MJ = 28,

        /// <summary>
        /// FK
        /// </summary>
        [Description("FK")]
        FK = 29,

        /// <summary>
        /// EK
        /// </summary>
        [Description("EK")]
        EK = 30,

        /// <summary>
        /// CK
        /// </summary>
        [Description("CK")]
        CK = 31,

        /// <summary>
        /// BK
        /// </summary>
        [Description("BK")]
        BK = 32,

        /// <summary>
        /// AK
        /// </summary>
        [Description("AK")]
        AK = 33,

        /// <summary>
        /// ZK
        /// </summary>
        [Description("ZK")]
        ZK = 34,

        /// <summary>
        /// WK
        /// </summary>
        [Description("WK")]
        WK = 35,

        /// <summary>
        /// MK
        /// </summary>
        [Description("MK")]
        MK = 36
    }
}

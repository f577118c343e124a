namespace CALLEMEX.Gears.GearDesigns.Cylindrical
{
    using System.ComponentModel;

    /// <summary>
    /// Hardness Profile Calculation Method
    /// </summary>
    [Description("Hardness Profile Calculation Method")]
    public enum HardnessProfileCalculationMethod
    {
        /// <summary>
        /// MackAldener
        /// </summary>
        [Description("MackAldener")]
        MackAldener,

        /// <summary>
        /// Tobe
        /// </summary>
        [Description("Tobe")]
        Tobe,

        /// <summary>
        /// Lang
        /// </summary>
        [Description("Lang")]
        Lang,

        /// <summary>
        /// Thomas
        /// </summary>
        [Description("Thomas")]
        Thomas
    }
}

namespace CALLEMEX.Gears.GearDesigns.Cylindrical
{
    using System.ComponentModel;

    /// <summary>
    /// Residual Stress Calculation Method
    /// </summary>
    [Description("Residual Stress Calculation Method")]
    public enum ResidualStressCalculationMethod
    {
        /// <summary>
        /// MackAldener
        /// </summary>
        [Description("MackAldener")]
        MackAldener,

        /// <summary>
        /// LangBending
        /// </summary>
        [RFL("Only includes compressive residual stresses on the main profile")]
        [Description("Lang")]
        Lang,

        /// <summary>
        /// From an FE analysis of the hardened section
        /// </summary>
        [Description("FEM")]
        FEM
    }
}

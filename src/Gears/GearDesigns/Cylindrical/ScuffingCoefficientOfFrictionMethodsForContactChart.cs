namespace CALLEMEX.Gears.GearDesigns.Cylindrical
{
    using System.ComponentModel;

    /// <summary>
    /// Scuffing Coefficient Of Friction Methods For Contact Chart
    /// </summary>
    [Description("Scuffing Coefficient Of Friction Methods For Contact Chart")]
    public enum ScuffingCoefficientOfFrictionMethodsForContactChart
    {
        /// <summary>
        /// Selected method
        /// </summary>
        [Description("Selected Coefficient of Friction Method")]
        SelectedCoefficientMethod = 0,

        /// <summary>
        /// Variable - Benedict and Kelley
        /// </summary>
        [Description("Variable - Benedict and Kelley")]
        BenedictAndKelley
    }
}

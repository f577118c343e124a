namespace CALLEMEX.Gears.GearDesigns.Cylindrical
{
    using System.ComponentModel;

    /// <summary>
    /// Scuffing Temperature Methods (AGMA)
    /// </summary>
    [Description("Scuffing Temperature Methods (AGMA)")]
    public enum ScuffingTemperatureMethodsAGMA
    {
        /// <summary>
        /// User Input Scuffing Temperature at Benchmark (2970rev/min)
        /// </summary>
        [Description("User Input")]
        UserInput = 0,

        /// <summary>
        /// Calculate from Test Gears
        /// </summary>
        [Description("From Test Gears")]
        FromTestGears = 1,

        /// <summary>
        /// Calculate from Lubricant Viscosity using tables
        /// </summary>
        [Description("From Lubricant Viscosity")]
        [UXL("R&O Mineral Oil")]
        [UXL("EP Mineral Oil")]
        FromLubricantViscosity = 2
    }
}

namespace CALLEMEX.Gears.GearDesigns.Cylindrical
{
    using System.ComponentModel;

    /// <summary>
    /// Scuffing Temperature Methods (ISO)
    /// </summary>
    [Description("Scuffing Temperature Methods (ISO)")]
    public enum ScuffingTemperatureMethodsISO
    {
        /// <summary>
        /// User Input Scuffing Temperature at Benchmark (2970rev/min)
        /// </summary>
        [Description("User Input")]
        UserInput = 0,

        /// <summary>
        /// User Input Scuffing Temperature at Long Contact Times
        /// </summary>
        [Description("User Input Scuffing Temperature at Long Contact Times")]
        UserInputSC = 1,

        /// <summary>
        /// User Input Scuffing load stage for FZG Test and estimates
        /// </summary>
        [Description("User Input FZG Load Stage")]
        UserInputLoadStage = 2,

        /// <summary>
        /// Calculate from Test Gears
        /// </summary>
        [Description("Estimated from Test Gears")]
        FromTestGears = 3
    }
}

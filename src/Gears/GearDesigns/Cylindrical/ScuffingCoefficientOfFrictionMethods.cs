namespace CALLEMEX.Gears.GearDesigns.Cylindrical
{
    using System.ComponentModel;

    /// <summary>
    /// Scuffing Coefficient Of Friction Methods
    /// </summary>
    [Description("Scuffing Coefficient Of Friction Methods")]
    public enum ScuffingCoefficientOfFrictionMethods
    {
        /// <summary>
        /// User Defined Constant
        /// </summary>
        [UXL("Other")]
        [Description("User Defined Constant")]
        UserDefinedConstant = 0,

        /// <summary>
        /// Calculated Constant
        /// </summary>
        [Description("Calculated Constant")]
        [UXL("KelleyAndAGMA")]
        CalculatedConstant = 1,

        /// <summary>
        /// Calculated Variable
        /// </summary>
        [UXL("Other")]
        [UXL("BenedictAndKelley")]
        [Description("Calculated Variable")]
        Variable = 2
    }
}

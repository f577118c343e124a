namespace CALLEMEX.Gears
{
    using System.ComponentModel;

    /// <summary>
    /// Method used to calculate the coefficient of friction in ISO/TR 15144-1:2014 Method A
    /// </summary>
    public enum MicropittingCoefficientOfFrictionCalculationMethod
    {
        [Description("Calculated Constant")]
        CalculatedConstant = 0,

        [Description("Variable - Benedict and Kelley")]
        BenedictAndKelley
    }
}

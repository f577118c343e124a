namespace CALLEMEX
{
    /// <summary>
    /// A function of two parameters with two residuals, for the two-parameter root finder NRN.
    /// </summary>
    public delegate GRN BRN(double first, double second, params object[] args);
}

/*
 * Choice of method for the micro-pitting temperature calculation, including none.
 */
namespace CALLEMEX
{
    public enum MicroPittingTemperatureCalculationMethods
    {
        Method_None,
        Method_A,
        Method_B
    }
}

/*
 * Republishes the value of pi from MathFunctions as a compile-time constant.
 */
namespace CALLEMEX.MathUtility
{
    public static class MathConstants
    {
        public const double Pi = MathFunctions.Pi;
    }
}

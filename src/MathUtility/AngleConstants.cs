/*
 * Exposes half a turn in radians, defined as MathFunctions.Pi.
 */
namespace CALLEMEX.MathUtility
{
    public static class AngleConstants
    {
        public const double HalfTurnInRadians = MathFunctions.Pi;
    }
}

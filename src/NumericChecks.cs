/*
 * Tests for NaN or infinite values, and a closeness check that passes straight to MathHelper.
 */
namespace CALLEMEX
{
    public static class NumericChecks
    {
        public static bool IsInvalid(double value) => double.IsNaN(value) || double.IsInfinity(value);

        public static bool AreClose(double first, double second, double tolerance) => MathHelper.AreClose(first, second, tolerance);
    }
}

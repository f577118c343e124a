/*
 * Stateless double helpers: tolerance comparisons, involute gear-angle functions, triangle
 * geometry and rounding up to a multiple. Each method stands alone, except that the comparisons
 * with absolute and relative tolerance share the private Tolerance rule. The two-argument AreEqual
 * and IsUndefined defer to XBP.
 */
using System;

namespace CALLEMEX.MathUtility
{
    public static class MathFunctions
    {
        public const double Pi = Math.PI;

        public static double Square(double value) => value * value;

        public static double Max(double first, double second) => Math.Max(first, second);

        public static double Max(params double[] values) => System.Linq.Enumerable.Max(values);

        public static bool AreEqual(double first, double second) => XBP.WG(first, second);

        public static bool AreEqual(double first, double second, double tolerance) => Math.Abs(first - second) <= tolerance;

        public static bool AreClose(double first, double second, double tolerance) => AreEqual(first, second, tolerance);

        public static bool IsUndefined(double value) => XBP.SU(value);

        /// <summary>
        /// Rounds up to the next multiple: value 7 with multiple 3 gives ceiling(2.33) = 3, so 9. A
        /// multiple of 0 gives NaN.
        /// </summary>
        public static double CeilingToMultiple(double value, double multiple) => Math.Ceiling(value / multiple) * multiple;

        public static double Involute(double angle) => Math.Tan(angle) - angle;

        /// <summary>
        /// Inverts tan(a) − a by Newton iteration, using its derivative tan²(a). The start comes
        /// from involute ≈ a³/3 for small angles, so a = cube root of 3·|involute|, carrying the
        /// input's sign. It stops when a step falls below 1e-15 or after 100 steps, and returns the
        /// last angle either way.
        /// </summary>
        public static double InverseInvolute(double involute)
        {
            // Zero is answered at once, because at angle 0 the derivative tan² is zero and the
            // Newton step would divide by zero.
            if (involute == 0.0) return 0.0;
            double angle = Math.Pow(3.0 * Math.Abs(involute), 1.0 / 3.0) * Math.Sign(involute);
            for (int i = 0; i < 100; i++)
            {
                double tan = Math.Tan(angle);
                double step = (tan - angle - involute) / (tan * tan);
                angle -= step;
                if (Math.Abs(step) < 1e-15) break;
            }
            return angle;
        }

        /// <summary>
        /// Gives NaN when the leg is longer than the hypotenuse, since the square root's argument
        /// is then negative.
        /// </summary>
        public static double PythagoreanLeg(double hypotenuse, double leg) => Math.Sqrt(hypotenuse * hypotenuse - leg * leg);

        // Angle opposite the first side, between the other two.
        public static double AngleFromSides(double opposite, double first, double second) =>
            Math.Acos(Math.Max(-1.0, Math.Min(1.0, (first * first + second * second - opposite * opposite) / (2.0 * first * second))));

        public static bool IsAlmostZero(double value, double tolerance) => Math.Abs(value) <= tolerance;

        /// <summary>
        /// True only when first exceeds second by more than the tolerance. IsGreaterThan(1001,
        /// 1000, 0.001, 0.001) uses max(0.001, 0.001·1001) = 1.001; 1001 is not above 1001.001, so
        /// the result is false.
        /// </summary>
        public static bool IsGreaterThan(double first, double second, double absoluteTolerance, double relativeTolerance) =>
            first > second + Tolerance(first, second, absoluteTolerance, relativeTolerance);

        public static bool IsLessThan(double first, double second, double absoluteTolerance, double relativeTolerance) =>
            first < second - Tolerance(first, second, absoluteTolerance, relativeTolerance);

        /// <summary>
        /// The relative part scales with the larger magnitude of the two values, so the absolute
        /// tolerance governs near zero and the relative one for large values.
        /// </summary>
        private static double Tolerance(double first, double second, double absoluteTolerance, double relativeTolerance) =>
            Math.Max(absoluteTolerance, relativeTolerance * Math.Max(Math.Abs(first), Math.Abs(second)));
    }
}

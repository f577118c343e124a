/*
 * Small numeric helpers: the sign of a value, the least double above a value, and closeness of two
 * numbers or two plane points within an absolute tolerance.
 */
using System;

namespace CALLEMEX
{
    public static class NumberHelper
    {
        public static double Sign(double value) => Math.Sign(value);

        /// <summary>
        /// The least double greater than <paramref name="value"/>.
        /// </summary>
        public static double NextUp(double value)
        {
            // NaN has no successor and nothing lies above positive infinity, so both come back
            // unchanged.
            if (double.IsNaN(value) || double.IsPositiveInfinity(value))
            {
                return value;
            }

            // Both +0 and -0 compare equal to zero here, so the step from either is the smallest
            // subnormal rather than a bit increment on a sign-carrying pattern.
            if (value == 0d)
            {
                return double.Epsilon;
            }

            long bits = BitConverter.DoubleToInt64Bits(value);
            // Doubles of one sign have adjacent bit patterns in value order, so a positive value
            // moves one step away from zero and a negative one moves one step toward it; 1.0
            // becomes 1.0000000000000002, and negative infinity becomes double.MinValue.
            return BitConverter.Int64BitsToDouble(value > 0d ? bits + 1 : bits - 1);
        }

        /// <summary>
        /// The tolerance is absolute and the bound inclusive: 2.0 and 2.5 are close at 0.5 but not
        /// at 0.4.
        /// </summary>
        public static bool AreClose(double a, double b, double tolerance) => Math.Abs(a - b) <= tolerance;

        public static bool AreClose(PlanePoint a, PlanePoint b, double tolerance) => PlaneGeometry.Distance(a, b) <= tolerance;
    }
}

/*
 * Gathers numeric helpers: powers, sign, rounding, a 32-bit rotate, range and tolerance tests, and
 * scans that find the range or the extreme item of a sequence. Both scans skip NaN values, so a
 * sequence holding only NaNs gives NaN results. The selector overloads turn each item into a
 * double and then reuse the plain scans.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    public static class KWP
    {
        public static double RT(this double value) => MathFunctions.Square(value);

        public static double KT(double value) => value * value * value;

        public static int YG(double value) => Math.Sign(value);

        public static double OG(double value, int digits) => Math.Round(value, digits);

        /// <summary>
        /// The rotate works through uint so the sign bit is not smeared. Value 1 with bits 1 gives
        /// 2, and int.MinValue with bits 1 gives 1.
        /// </summary>
        public static int GD(int value, int bits) => (int)(((uint)value << bits) | ((uint)value >> (32 - bits)));

        public static bool XT(double value, double minimum, double maximum, bool inclusive) =>
            inclusive ? value >= minimum && value <= maximum : value > minimum && value < maximum;

        public static bool UT(double first, double second, double tolerance) => Math.Abs(first - second) <= tolerance;

        // Two points coincide when each coordinate does, within the tolerance.
        public static bool UT(UZP first, UZP second, double tolerance) => UT(first.QOA, second.QOA, tolerance) && UT(first.ROA, second.ROA, tolerance);

        public static bool UT(IEnumerable<double> first, IEnumerable<double> second, double tolerance = 1e-09)
        {
            // Two nulls count as equal and one null as unequal. Sequences of different length
            // never match.
            if (first == null || second == null) return ReferenceEquals(first, second);
            List<double> a = first.ToList(), b = second.ToList();
            if (a.Count != b.Count) return false;
            for (int i = 0; i < a.Count; i++)
                if (!UT(a[i], b[i], tolerance)) return false;
            return true;
        }

        public static DoubleRange MT(IEnumerable<double> values)
        {
            double min = double.NaN, max = double.NaN;
            foreach (double value in values)
            {
                if (double.IsNaN(value)) continue;
                // The negated comparisons are true while min or max is still NaN, so the first
                // real value sets both. For 3, NaN, 1 the result is [1, 3].
                if (!(value >= min)) min = value;
                if (!(value <= max)) max = value;
            }
            return new DoubleRange(min, max);
        }

        public static DoubleRange MT<T>(IEnumerable<T> items, Func<T, double> selector) => MT(items.Select(selector));

        public static double WT<T>(IEnumerable<T> items, Func<T, double> selector, out int index) => Extreme(items, selector, -1, out index);

        public static double LT<T>(IEnumerable<T> items, Func<T, double> selector, out int index) => Extreme(items, selector, 1, out index);

        private static double Extreme<T>(IEnumerable<T> items, Func<T, double> selector, int sign, out int index)
        {
            index = -1;
            double best = double.NaN;
            int i = 0;
            foreach (T item in items)
            {
                double value = selector(item);
                // Sign -1 (WT) keeps the smallest value and sign 1 (LT) the largest. Ties keep the
                // earliest index. With no real value, index stays -1 and the result is NaN.
                if (!double.IsNaN(value) && (index < 0 || sign * (value - best) > 0))
                {
                    best = value;
                    index = i;
                }
                i++;
            }
            return best;
        }

        public static List<UZP> IT(IEnumerable<QZP> points) => points.Select(p => new UZP(p.QOA, p.ROA)).ToList();

        public static double GetValue(Enum value) => Convert.ToDouble(value);

        public static bool UG<T>(ISV<T, double> check, DoubleRange range) => check.BT(range.Min, range.Max);
    }
}

using System;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    public static class AOM
    {
        // The part of the range on the side of the split point where the function is positive
        // (tested at the middle of each side).
        public static DoubleRange MT(double split, DoubleRange range, Func<double, double> function)
        {
            if (double.IsNaN(split) || split <= range.Min || split >= range.Max) return range;
            return function(0.5 * (range.Min + split)) > 0.0 ? new DoubleRange(range.Min, split) : new DoubleRange(split, range.Max);
        }
    }
}

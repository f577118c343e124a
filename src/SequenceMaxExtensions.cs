/*
 * Finds the element with the largest double key in a single pass.
 */
namespace CALLEMEX
{
    using System;
    using System.Collections.Generic;

    public static class SequenceMaxExtensions
    {
        // The first element whose key is largest.
        public static T ET<T>(this IEnumerable<T> items, Func<T, double> key)
        {
            var best = default(T);
            var bestKey = double.NegativeInfinity;
            var any = false;
            foreach (var item in items)
            {
                var value = key(item);
                // Strict > keeps the earliest of tied keys; the first item is taken whatever its
                // key, even NaN, which no later key can then beat.
                if (!any || value > bestKey)
                {
                    best = item;
                    bestKey = value;
                    any = true;
                }
            }
            if (!any)
                throw new InvalidOperationException("Sequence contains no elements");
            return best;
        }
    }
}

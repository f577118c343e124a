/*
 * Tells whether any value lies within an inclusive tolerance of the given one; an empty sequence
 * gives false.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CALLEMEX
{
    public static class ToleranceUtility
    {
        public static bool ContainsWithinTolerance(IEnumerable<double> values, double value, double tolerance) =>
            values.Any(v => Math.Abs(v - value) <= tolerance);
    }
}

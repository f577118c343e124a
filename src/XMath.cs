/*
 * Returns the largest of the values given; Enumerable.Max throws when none are passed.
 */
using System.Linq;

namespace CALLEMEX
{
    public static class XMath
    {
        public static double Maximum(params double[] values) => values.Max();
    }
}

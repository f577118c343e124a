using System.Collections.Generic;
using System.Linq;

namespace CALLEMEX
{
    public static class EnumerableRange
    {
        // The smallest and largest of the values; NaN for both when there are none.
        public static void GetRange(IEnumerable<double> P, out double TT, out double GT)
        {
            List<double> values = P.ToList();
            TT = values.Count == 0 ? double.NaN : values.Min();
            GT = values.Count == 0 ? double.NaN : values.Max();
        }
    }
}

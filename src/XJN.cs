using System.Collections.Generic;
using System.Linq;

namespace CALLEMEX
{
    /// <summary>
    /// Histogram of a set of values over equal bins spanning their range; MT holds the count in
    /// each bin.
    /// </summary>
    public sealed class XJN
    {
        public XJN(IEnumerable<double> values, int binCount, bool includeMaximum)
        {
            var data = values.Where(x => !double.IsNaN(x)).ToList();
            MT = new List<int>(new int[binCount]);
            if (binCount <= 0 || data.Count == 0)
                return;
            double min = data.Min(), max = data.Max(), width = (max - min) / binCount;
            foreach (double x in data)
            {
                int bin = width > 0 ? (int)((x - min) / width) : 0;
                if (bin >= binCount)
                {
                    if (!includeMaximum)
                        continue;
                    bin = binCount - 1;
                }
                MT[bin]++;
            }
        }

        public List<int> MT { get; }
    }
}

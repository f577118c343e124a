using System.Collections.Generic;
using System.Linq;

namespace CALLEMEX
{
    /// <summary>
    /// The least-squares straight line y = UT·x + MT through a set of points.
    /// </summary>
    public sealed class YSP
    {
        public YSP(IEnumerable<UZP> points)
        {
            List<UZP> list = points.ToList();
            int n = list.Count;
            double sumX = list.Sum(p => p.QOA), sumY = list.Sum(p => p.ROA);
            double sumXX = list.Sum(p => p.QOA * p.QOA), sumXY = list.Sum(p => p.QOA * p.ROA);
            double denominator = n * sumXX - sumX * sumX;
            // All points at one x (or a single point) give no slope: the line is level at the mean.
            UT = denominator == 0 ? 0 : (n * sumXY - sumX * sumY) / denominator;
            MT = n == 0 ? 0 : (sumY - UT * sumX) / n;
        }

        // Slope.
        public double UT { get; }

        // Value at x = 0.
        public double MT { get; }

        // The point of the line at x.
        public UZP QT(double x) => new UZP(x, UT * x + MT);
    }
}

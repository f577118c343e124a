using System.Collections.Generic;
using System.Linq;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    // A closed polygon through the given corner points, in order.
    public sealed class CBM
    {
        private readonly List<UZP> points;

        public CBM(IEnumerable<UZP> P)
        {
            points = P.ToList();
        }

        public IReadOnlyList<UZP> Points => points;

        // The ranges of the corners' first (ED) and second (JD) coordinates.
        public DoubleRange ED => KWP.MT(points.Select(p => p.QOA));

        public DoubleRange JD => KWP.MT(points.Select(p => p.ROA));

        // The polygon scaled about its centroid by the factor P.
        public CBM CQ(double P)
        {
            double x = points.Average(p => p.QOA), y = points.Average(p => p.ROA);
            return new CBM(points.Select(p => new UZP(x + P * (p.QOA - x), y + P * (p.ROA - y))));
        }

        // The outline as a curve: the parameter runs from 0 to the number of sides, one unit per side.
        public GSM JR() => new Outline(points);

        private sealed class Outline : GSM
        {
            private readonly List<UZP> corners;

            public Outline(List<UZP> P) { corners = P; }

            public override DoubleRange TRange => new DoubleRange(0, corners.Count);

            public override UZP VQ(double t)
            {
                int n = corners.Count;
                if (n == 1) return corners[0];
                int i = System.Math.Max(0, System.Math.Min(n - 1, (int)System.Math.Floor(t)));
                double f = t - i;
                UZP a = corners[i], b = corners[(i + 1) % n];
                return new UZP(a.QOA + f * (b.QOA - a.QOA), a.ROA + f * (b.ROA - a.ROA));
            }
        }
    }
}

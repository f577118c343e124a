using System.Collections.Generic;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    /// <summary>
    /// A table of (x, y) points read by linear interpolation between neighbouring x values (a
    /// table of values by key, AWP, as its callers read it).
    /// </summary>
    public class TBP : IEnumerable<UZP>, AWP
    {
        private readonly List<UZP> points = new List<UZP>();

        public TBP() { }

        public TBP(IEnumerable<UZP> points)
        {
            foreach (UZP point in points) BT(point);
        }

        /// <summary>
        /// Adds a point, keeping the points in order of x.
        /// </summary>
        public void BT(UZP point)
        {
            int index = points.FindIndex(p => p.QOA > point.QOA);
            if (index < 0) points.Add(point);
            else points.Insert(index, point);
        }

        public void BT(double x, double y) => BT(new UZP(x, y));

        /// <summary>Smallest x of the table.</summary>
        public double ZT => points.Count == 0 ? double.NaN : points[0].QOA;

        /// <summary>Largest x of the table.</summary>
        public double ST => points.Count == 0 ? double.NaN : points[points.Count - 1].QOA;

        public DoubleRange JT => new DoubleRange(ZT, ST);

        public bool CT(double x) => points.Count > 0 && x >= ZT && x <= ST;

        public IEnumerator<UZP> GetEnumerator() => points.GetEnumerator();

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();

        /// <summary>
        /// The value at x, interpolated linearly; beyond either end the end segment is extended.
        /// </summary>
        public double RT(double x)
        {
            if (points.Count == 0) return double.NaN;
            if (points.Count == 1) return points[0].ROA;
            int upper = 1;
            while (upper < points.Count - 1 && points[upper].QOA < x) upper++;
            UZP a = points[upper - 1], b = points[upper];
            if (b.QOA == a.QOA) return b.ROA;
            return a.ROA + (x - a.QOA) * (b.ROA - a.ROA) / (b.QOA - a.QOA);
        }
    }
}

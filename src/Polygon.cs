using System.Collections.Generic;
using System.Linq;

namespace CALLEMEX
{
    /// <summary>
    /// A closed polygon through its points; the last point joins back to the first.
    /// </summary>
    public sealed class Polygon
    {
        private readonly List<PlanePoint> points;

        public Polygon(IEnumerable<PlanePoint> points)
        {
            this.points = points.ToList();
        }

        public IReadOnlyList<PlanePoint> Points => points;

        /// <summary>
        /// Shoelace area, positive when the points run anticlockwise.
        /// </summary>
        public double SignedArea
        {
            get
            {
                double sum = 0d;
                for (int i = 0; i < points.Count; i++)
                {
                    PlanePoint a = points[i];
                    PlanePoint b = points[(i + 1) % points.Count];
                    sum += a.X * b.Y - b.X * a.Y;
                }

                return sum / 2d;
            }
        }

        public static bool IsClockwise(IEnumerable<PlanePoint> points) => new Polygon(points).SignedArea < 0d;

        /// <summary>
        /// Whether two edges that do not share a vertex meet; a point repeating the one before it
        /// (where two pieces of a curve join, within 1e-9 m as Habitus.FindCrossings joins them) is one vertex.
        /// </summary>
        public static bool IsSelfIntersecting(IEnumerable<PlanePoint> points)
        {
            var p = new List<PlanePoint>();
            foreach (PlanePoint point in points)
                if (p.Count == 0 || UZP.HVIT(point, p[p.Count - 1]).XEY > 1e-9 * System.Math.Max(1.0, point.XEY))
                    p.Add(point);
            if (p.Count > 1 && UZP.HVIT(p[0], p[p.Count - 1]).XEY <= 1e-9 * System.Math.Max(1.0, p[0].XEY))
                p.RemoveAt(p.Count - 1);
            int n = p.Count;
            for (int i = 0; i < n; i++)
            {
                for (int j = i + 2; j < n; j++)
                {
                    if (i == 0 && j == n - 1)
                    {
                        continue;
                    }

                    if (SegmentsIntersect(p[i], p[(i + 1) % n], p[j], p[(j + 1) % n]))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        internal static bool SegmentsIntersect(PlanePoint a, PlanePoint b, PlanePoint c, PlanePoint d)
        {
            double d1 = Cross(c, d, a);
            double d2 = Cross(c, d, b);
            double d3 = Cross(a, b, c);
            double d4 = Cross(a, b, d);
            if (((d1 > 0d && d2 < 0d) || (d1 < 0d && d2 > 0d)) && ((d3 > 0d && d4 < 0d) || (d3 < 0d && d4 > 0d)))
            {
                return true;
            }

            return (d1 == 0d && OnSegment(c, d, a)) || (d2 == 0d && OnSegment(c, d, b))
                || (d3 == 0d && OnSegment(a, b, c)) || (d4 == 0d && OnSegment(a, b, d));
        }

        private static double Cross(PlanePoint o, PlanePoint a, PlanePoint b) => (a.X - o.X) * (b.Y - o.Y) - (a.Y - o.Y) * (b.X - o.X);

        private static bool OnSegment(PlanePoint a, PlanePoint b, PlanePoint p) =>
            p.X >= System.Math.Min(a.X, b.X) && p.X <= System.Math.Max(a.X, b.X) && p.Y >= System.Math.Min(a.Y, b.Y) && p.Y <= System.Math.Max(a.Y, b.Y);
    }
}

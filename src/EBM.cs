using System;
using System.Collections.Generic;
using System.Linq;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    // A straight line segment from FM() to AM().
    public class EBM
    {
        private UZP start, end;

        public EBM(UZP start, UZP end)
        {
            this.start = start;
            this.end = end;
        }

        // The segment from the point along the direction (of any length).
        public static EBM XU(UZP point, UZP direction) => new EBM(point, UZP.FUCT(point, direction));

        public UZP FM() => start;
        public UZP AM() => end;
        public void IM(UZP point) => start = point;
        public void PM(UZP point) => end = point;
        public object GU() => MemberwiseClone();

        public double BM => UZP.HVIT(end, start).XEY;
        public UZP HE => UZP.HVIT(end, start).LUUG();

        // The point at the fraction of the way from start to end.
        public UZP AE(double fraction) => UZP.FUCT(start, UZP.SOIT(fraction, UZP.HVIT(end, start)));

        // The point at the distance from the start towards the end.
        public UZP KE(double distance) => UZP.FUCT(start, UZP.SOIT(distance, HE));

        // Signed distance of the point from the line, positive on the left.
        public double NE(UZP point)
        {
            UZP d = HE, r = UZP.HVIT(point, start);
            return d.QOA * r.ROA - d.ROA * r.QOA;
        }

        // The crossing of the two lines, extended as needed; NaN for parallel lines.
        public UZP KJ(EBM other)
        {
            if (!Cross(other, out double u, out _)) return UZP.COA;
            return AE(u);
        }

        // The crossing of the two segments; NaN when they do not cross.
        public UZP RJ(EBM other) => UJ(other) ? KJ(other) : UZP.COA;

        public bool UJ(EBM other) => Cross(other, out double u, out double v) && u >= 0.0 && u <= 1.0 && v >= 0.0 && v <= 1.0;

        private bool Cross(EBM other, out double u, out double v)
        {
            UZP r = UZP.HVIT(end, start), s = UZP.HVIT(other.end, other.start), qp = UZP.HVIT(other.start, start);
            double cross = r.QOA * s.ROA - r.ROA * s.QOA;
            u = v = double.NaN;
            if (cross == 0.0) return false;
            u = (qp.QOA * s.ROA - qp.ROA * s.QOA) / cross;
            v = (qp.QOA * r.ROA - qp.ROA * r.QOA) / cross;
            return true;
        }

        // Crossings with the circle of the radius about the origin, nearest the start first;
        // only ahead of the start when forwardOnly is set.
        public UZP[] XJ(double radius, bool forwardOnly)
        {
            UZP d = UZP.HVIT(end, start);
            double a = d.MYDG(d), b = 2.0 * start.MYDG(d), c = start.MYDG(start) - radius * radius;
            double disc = b * b - 4.0 * a * c;
            if (disc < 0.0) return new UZP[0];
            double sq = Math.Sqrt(disc);
            return new[] { (-b - sq) / (2.0 * a), (-b + sq) / (2.0 * a) }
                .Where(t => !forwardOnly || t >= 0.0).Distinct().OrderBy(t => t).Select(AE).ToArray();
        }

        // The midpoints of the given number of equal slices.
        public List<UZP> XE(int slices) => Enumerable.Range(0, slices).Select(i => AE((i + 0.5) / slices)).ToList();

        public void SE(double maxY) => Clip(p => p.ROA, double.NegativeInfinity, maxY);
        public void HJ(double minY) => Clip(p => p.ROA, minY, double.PositiveInfinity);

        public void DJ(DoubleRange xRange, DoubleRange yRange)
        {
            Clip(p => p.QOA, xRange.Min, xRange.Max);
            Clip(p => p.ROA, yRange.Min, yRange.Max);
        }

        // Moves the ends onto the limits of the coordinate where the segment passes them.
        private void Clip(Func<UZP, double> coordinate, double min, double max)
        {
            double c0 = coordinate(start), c1 = coordinate(end);
            if (c0 == c1) return;
            double t0 = (min - c0) / (c1 - c0), t1 = (max - c0) / (c1 - c0);
            double lo = Math.Max(0.0, Math.Min(t0, t1)), hi = Math.Min(1.0, Math.Max(t0, t1));
            if (lo > hi) { end = start; return; }
            UZP s = AE(lo), e = AE(hi);
            start = s;
            end = e;
        }
    }
}

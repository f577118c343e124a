using System;
using System.Collections.Generic;
using System.Linq;

namespace CALLEMEX
{
    // A convex quadrilateral given by its corners in order, with the bilinear map from the unit
    // square (corner i at (0,0), (1,0), (1,1), (0,1)).
    public class OBM
    {
        private readonly UZP[] corners;

        public OBM(IEnumerable<UZP> corners)
        {
            this.corners = corners.ToArray();
        }

        private IEnumerable<EBM> Edges => Enumerable.Range(0, 4).Select(i => new EBM(corners[i], corners[(i + 1) % 4]));

        private UZP Map(UZP uv)
        {
            double u = uv.QOA, v = uv.ROA;
            double[] n = { (1 - u) * (1 - v), u * (1 - v), u * v, (1 - u) * v };
            return new UZP(n.Select((w, i) => w * corners[i].QOA).Sum(), n.Select((w, i) => w * corners[i].ROA).Sum());
        }

        // The unit-square coordinates of the point, by Newton steps on the bilinear map.
        public UZP IK(UZP point)
        {
            double u = 0.5, v = 0.5;
            for (int k = 0; k < 50; k++)
            {
                UZP r = UZP.HVIT(Map(new UZP(u, v)), point);
                UZP du = UZP.FUCT(UZP.SOIT(1 - v, UZP.HVIT(corners[1], corners[0])), UZP.SOIT(v, UZP.HVIT(corners[2], corners[3])));
                UZP dv = UZP.FUCT(UZP.SOIT(1 - u, UZP.HVIT(corners[3], corners[0])), UZP.SOIT(u, UZP.HVIT(corners[2], corners[1])));
                double det = du.QOA * dv.ROA - du.ROA * dv.QOA;
                if (det == 0.0) break;
                double su = (r.QOA * dv.ROA - r.ROA * dv.QOA) / det, sv = (du.QOA * r.ROA - du.ROA * r.QOA) / det;
                u -= su;
                v -= sv;
                if (Math.Abs(su) + Math.Abs(sv) < 1e-15) break;
            }
            return new UZP(u, v);
        }

        // Inside, or within the tolerance of an edge.
        public bool TQ(UZP point, double tolerance)
        {
            double sign = Math.Sign(Edges.First().NE(corners[2]));
            return Edges.All(e => sign * e.NE(point) >= -tolerance);
        }

        public bool Contains(UZP point, double tolerance) => TQ(point, tolerance);

        // The point moved into the quadrilateral when it lies further out than the tolerance.
        public UZP XK(UZP point, double tolerance)
        {
            if (TQ(point, tolerance)) return point;
            UZP best = point;
            double bestDistance = double.PositiveInfinity;
            foreach (EBM e in Edges)
            {
                UZP d = UZP.HVIT(e.AM(), e.FM());
                double t = Math.Max(0.0, Math.Min(1.0, UZP.HVIT(point, e.FM()).MYDG(d) / d.MYDG(d)));
                UZP p = e.AE(t);
                double distance = UZP.HVIT(point, p).XEY;
                if (distance < bestDistance) { bestDistance = distance; best = p; }
            }
            return best;
        }

        // Where the segment crosses the edges.
        public IEnumerable<UZP> WU(EBM line) => Edges.Where(line.UJ).Select(line.KJ);

        // The part of the segment inside, or null when none of it is.
        public EBM ZG(EBM line)
        {
            double lo = 0.0, hi = 1.0;
            UZP d = UZP.HVIT(line.AM(), line.FM());
            double sign = Math.Sign(Edges.First().NE(corners[2]));
            foreach (EBM e in Edges)
            {
                double n0 = sign * e.NE(line.FM()), n1 = sign * e.NE(line.AM());
                if (n0 < 0 && n1 < 0) return null;
                if (n0 < 0) lo = Math.Max(lo, n0 / (n0 - n1));
                else if (n1 < 0) hi = Math.Min(hi, n0 / (n0 - n1));
            }
            return lo > hi ? null : new EBM(line.AE(lo), line.AE(hi));
        }

        // Shape functions at the unit-square point: 4 corner nodes for order 1, 8-node
        // serendipity (corners, then the mid-sides of edges 0-1, 1-2, 2-3, 3-0) for order 2.
        public double[] JK(UZP uv, int order)
        {
            double u = uv.QOA, v = uv.ROA;
            if (order == 1)
                return new[] { (1 - u) * (1 - v), u * (1 - v), u * v, (1 - u) * v };
            double x = 2 * u - 1, y = 2 * v - 1;
            double[] xs = { -1, 1, 1, -1 }, ys = { -1, -1, 1, 1 };
            var n = new double[8];
            for (int i = 0; i < 4; i++)
                n[i] = 0.25 * (1 + x * xs[i]) * (1 + y * ys[i]) * (x * xs[i] + y * ys[i] - 1);
            n[4] = 0.5 * (1 - x * x) * (1 - y);
            n[5] = 0.5 * (1 + x) * (1 - y * y);
            n[6] = 0.5 * (1 - x * x) * (1 + y);
            n[7] = 0.5 * (1 - x) * (1 - y * y);
            return n;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;

namespace CALLEMEX
{
    // A surface through a grid of points: cubic interpolation along each row, then across the
    // rows, on parameters u (first index) and v (second index) in [0, 1].
    public sealed class GDE
    {
        private readonly List<KDE> rows;

        public GDE(QZP[,] P)
        {
            rows = new List<KDE>();
            for (int i = 0; i < P.GetLength(0); i++)
                rows.Add(new KDE(Enumerable.Range(0, P.GetLength(1)).Select(j => P[i, j]), 3));
        }

        public double LPIT => 0.0;

        public double WPIT => 1.0;

        public double YPIT => 0.0;

        public double BPIT => 1.0;

        public QZP LQ(double P, double TT)
        {
            if (rows.Count == 1) return rows[0].LQ(TT);
            return new KDE(rows.Select(row => row.LQ(TT)), 3).LQ(P);
        }

        // The point at (P, TT) with its normal, unit tangents along u and v and curvatures.
        public KNM YZO(double P, double TT) => new SurfacePoint(this, P, TT);

        // The parameter range of the surface: the corners of the (u, v) square.
        public CBM LZO => new CBM(new[] { new UZP(LPIT, YPIT), new UZP(WPIT, YPIT), new UZP(WPIT, BPIT), new UZP(LPIT, BPIT) });

        // The border of the (u, v) grid of P points along u and TT along v, walked once like a flank
        // outline: along u = 0, then v = 1, back along u = 1, then up v = 0.
        public CBM WZO(int P, int TT)
        {
            var outline = new List<UZP>();
            for (int j = 0; j < TT; j++) outline.Add(new UZP(U(0, P), V(j, TT)));
            for (int i = 1; i < P - 1; i++) outline.Add(new UZP(U(i, P), V(TT - 1, TT)));
            for (int j = TT - 1; j >= 0; j--) outline.Add(new UZP(U(P - 1, P), V(j, TT)));
            for (int i = P - 2; i > 0; i--) outline.Add(new UZP(U(i, P), V(0, TT)));
            return new CBM(outline);
        }

        // Grid of points, P along v and TT along u, indexed [u, v] like the points the surface was
        // made from.
        public KNM[,] DNIT(int P, int TT)
        {
            var grid = new KNM[TT, P];
            for (int i = 0; i < TT; i++)
                for (int j = 0; j < P; j++)
                    grid[i, j] = YZO(U(i, TT), V(j, P));
            return grid;
        }

        // The point of the v = YPIT edge whose first coordinate is P (found by bisection along u).
        public KNM OOIT(double P)
        {
            double low = LPIT, high = WPIT;
            double fLow = LQ(low, YPIT).QOA - P;
            if (fLow == 0) return YZO(low, YPIT);
            for (int k = 0; k < 60 && high - low > 1e-14; k++)
            {
                double middle = 0.5 * (low + high);
                double f = LQ(middle, YPIT).QOA - P;
                if (f == 0) return YZO(middle, YPIT);
                if (f * fLow > 0) { low = middle; fLow = f; } else high = middle;
            }
            return YZO(0.5 * (low + high), YPIT);
        }

        // The point of the surface closest to P. A closest point that would lie beyond the edge of
        // the surface gives null, unless TT asks for the nearest point on the edge.
        public KNM BZO(in QZP P, bool TT)
        {
            QZP target = P;
            double u = LPIT, v = YPIT, best = double.PositiveInfinity;
            for (int i = 0; i <= 10; i++)
                for (int j = 0; j <= 10; j++)
                {
                    double d = JZP.NG(LQ(U(i, 11), V(j, 11)), target);
                    if (d < best) { best = d; u = U(i, 11); v = V(j, 11); }
                }

            bool uFixed = false, vFixed = false;
            for (int iteration = 0; iteration < 100; iteration++)
            {
                Derivatives(u, v, out QZP point, out EZP su, out EZP sv);
                EZP r = QZP.HVIT(point, target);
                double gu = r.NT(su), gv = r.NT(sv), e = su.NT(su), f = su.NT(sv), g = sv.NT(sv);
                // A parameter on a bound whose gradient pushes it outwards stays there.
                uFixed = (u <= LPIT && gu > 0) || (u >= WPIT && gu < 0);
                vFixed = (v <= YPIT && gv > 0) || (v >= BPIT && gv < 0);
                double du = 0, dv = 0;
                if (!uFixed && !vFixed)
                {
                    double det = e * g - f * f;
                    if (det <= 0) break;
                    du = -(g * gu - f * gv) / det;
                    dv = -(e * gv - f * gu) / det;
                }
                else if (!uFixed) du = -gu / e;
                else if (!vFixed) dv = -gv / g;
                double nu = Math.Max(LPIT, Math.Min(WPIT, u + du)), nv = Math.Max(YPIT, Math.Min(BPIT, v + dv));
                bool done = Math.Abs(nu - u) < 1e-13 && Math.Abs(nv - v) < 1e-13;
                u = nu;
                v = nv;
                if (done) break;
            }

            if (!TT && (uFixed || vFixed))
            {
                // Off the surface only if the foot is clearly beyond the edge, not just on it.
                Derivatives(u, v, out QZP point, out EZP su, out EZP sv);
                EZP r = QZP.HVIT(point, target);
                double distance = r.Length;
                double slope = Math.Max(uFixed ? Math.Abs(r.NT(su)) / su.Length : 0, vFixed ? Math.Abs(r.NT(sv)) / sv.Length : 0);
                if (slope > 1e-6 * distance + 1e-12) return null;
            }
            return YZO(u, v);
        }

        // The point of the surface at the axial position P.QOA and the radius P.ROA about the first
        // axis (P is a point of the axial section; its third coordinate, e.g. the roll angle of a
        // potential contact, is not used): the surface met by that circle about the gear axis,
        // whatever the turn of the frame about the axis. A point beyond the edge of the surface
        // gives null, unless TT asks for the nearest point on the edge.
        public KNM XNIT(in QZP P, bool TT)
        {
            double x = P.QOA, r = P.ROA;
            Func<QZP, double> radius = q => Math.Sqrt(q.ROA * q.ROA + q.IOA * q.IOA);
            double u = LPIT, v = YPIT, best = double.PositiveInfinity;
            for (int i = 0; i <= 10; i++)
                for (int j = 0; j <= 10; j++)
                {
                    QZP q = LQ(U(i, 11), V(j, 11));
                    double d = Math.Abs(q.QOA - x) + Math.Abs(radius(q) - r);
                    if (d < best) { best = d; u = U(i, 11); v = V(j, 11); }
                }

            bool outside = false;
            for (int iteration = 0; iteration < 100; iteration++)
            {
                Derivatives(u, v, out QZP point, out EZP su, out EZP sv);
                double rp = radius(point);
                if (rp == 0) break;
                double f1 = point.QOA - x, f2 = rp - r;
                // Derivatives of the radius along u and v.
                double ru = (point.ROA * su.ROA + point.IOA * su.IOA) / rp, rv = (point.ROA * sv.ROA + point.IOA * sv.IOA) / rp;
                double det = su.QOA * rv - sv.QOA * ru;
                if (det == 0) break;
                double du = -(rv * f1 - sv.QOA * f2) / det, dv = -(su.QOA * f2 - ru * f1) / det;
                double nu = Math.Max(LPIT, Math.Min(WPIT, u + du)), nv = Math.Max(YPIT, Math.Min(BPIT, v + dv));
                outside = nu != u + du || nv != v + dv;
                bool done = Math.Abs(nu - u) < 1e-13 && Math.Abs(nv - v) < 1e-13;
                u = nu;
                v = nv;
                if (done) break;
            }

            if (!TT && outside)
            {
                QZP point = LQ(u, v);
                double miss = Math.Abs(point.QOA - x) + Math.Abs(radius(point) - r);
                if (miss > 1e-9 * (1 + Math.Abs(x) + r)) return null;
            }
            return YZO(u, v);
        }

        // The point of the surface over the first two coordinates of P, the surface read as a height
        // over that plane (a chart through a grid of (x, y, value) points); P's third coordinate is
        // not used. A point beyond the edge of the surface gives the nearest point on the edge.
        public KNM QNIT(ref QZP P)
        {
            double x = P.QOA, y = P.ROA;
            double u = LPIT, v = YPIT, best = double.PositiveInfinity;
            for (int i = 0; i <= 10; i++)
                for (int j = 0; j <= 10; j++)
                {
                    QZP q = LQ(U(i, 11), V(j, 11));
                    double d = Math.Abs(q.QOA - x) + Math.Abs(q.ROA - y);
                    if (d < best) { best = d; u = U(i, 11); v = V(j, 11); }
                }

            for (int iteration = 0; iteration < 100; iteration++)
            {
                Derivatives(u, v, out QZP point, out EZP su, out EZP sv);
                double f1 = point.QOA - x, f2 = point.ROA - y;
                double det = su.QOA * sv.ROA - sv.QOA * su.ROA;
                if (det == 0) break;
                double du = -(sv.ROA * f1 - sv.QOA * f2) / det, dv = -(su.QOA * f2 - su.ROA * f1) / det;
                double nu = Math.Max(LPIT, Math.Min(WPIT, u + du)), nv = Math.Max(YPIT, Math.Min(BPIT, v + dv));
                bool done = Math.Abs(nu - u) < 1e-13 && Math.Abs(nv - v) < 1e-13;
                u = nu;
                v = nv;
                if (done) break;
            }
            return YZO(u, v);
        }

        private double U(int P, int TT) => TT < 2 ? LPIT : LPIT + (WPIT - LPIT) * P / (TT - 1);

        private double V(int P, int TT) => TT < 2 ? YPIT : YPIT + (BPIT - YPIT) * P / (TT - 1);

        private const double Step = 1e-5;

        // The point and its first derivatives along u and v, by central differences kept inside the
        // parameter square.
        private void Derivatives(double u, double v, out QZP point, out EZP su, out EZP sv)
        {
            point = LQ(u, v);
            double u0 = Math.Max(LPIT, u - Step), u1 = Math.Min(WPIT, u + Step);
            double v0 = Math.Max(YPIT, v - Step), v1 = Math.Min(BPIT, v + Step);
            su = EZP.EYDG(QZP.HVIT(LQ(u1, v), LQ(u0, v)), u1 - u0);
            sv = EZP.EYDG(QZP.HVIT(LQ(u, v1), LQ(u, v0)), v1 - v0);
        }

        private sealed class SurfacePoint : KNM
        {
            public SurfacePoint(GDE surface, double u, double v)
            {
                LU = u;
                WU = v;
                surface.Derivatives(u, v, out QZP point, out EZP su, out EZP sv);
                UM = point;
                EZP normal = EZP.SOIT(su, sv);
                EM = EZP.EYDG(normal, normal.Length);
                JM = EZP.EYDG(su, su.Length);
                QM = EZP.EYDG(sv, sv.Length);

                // Second fundamental form from second differences, the stencil kept inside the square.
                const double h = 1e-4;
                double uc = Math.Max(surface.LPIT + h, Math.Min(surface.WPIT - h, u));
                double vc = Math.Max(surface.YPIT + h, Math.Min(surface.BPIT - h, v));
                EZP n = EM;
                Func<double, double, EZP> at = (a, b) => new EZP(surface.LQ(a, b));
                EZP centre = at(uc, vc);
                double l = EZP.FUCT(EZP.HVIT(at(uc + h, vc), EZP.SOIT(2, centre)), at(uc - h, vc)).NT(n) / (h * h);
                double nn = EZP.FUCT(EZP.HVIT(at(uc, vc + h), EZP.SOIT(2, centre)), at(uc, vc - h)).NT(n) / (h * h);
                double m = EZP.HVIT(EZP.HVIT(at(uc + h, vc + h), at(uc + h, vc - h)), EZP.HVIT(at(uc - h, vc + h), at(uc - h, vc - h))).NT(n) / (4 * h * h);
                double e = su.NT(su), g = sv.NT(sv);
                XU = l / e;
                AU = nn / g;
                IU = m / Math.Sqrt(e * g);
            }

            public QZP UM { get; set; }

            public EZP EM { get; set; }

            public EZP JM { get; set; }

            public EZP QM { get; }

            public double LU { get; }

            public double WU { get; }

            public double XU { get; }

            public double AU { get; }

            public double IU { get; }
        }
    }
}

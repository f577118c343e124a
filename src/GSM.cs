using System;
using System.Collections.Generic;
using System.Linq;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    // A plane curve given by its point at each parameter of TRange. Derivatives, sampling,
    // trimming and intersections are worked out numerically; derived curves may do better.
    public abstract partial class GSM
    {
        private const int Samples = 200;

        public abstract DoubleRange TRange { get; }
        public abstract UZP VQ(double t);

        public static bool XC(GSM a, GSM b) => ReferenceEquals(a, b);
        public static bool IC(GSM a, GSM b) => !ReferenceEquals(a, b);

        // The tangent (first derivative) and the normal (the tangent a quarter turn anticlockwise).
        public UZP LQ(double t) => Derivative(t, 1);
        public UZP YQ(double t) => Derivative(t, 1).PT(Math.PI / 2.0);

        public UZP ER => VQ(TRange.Min);
        public UZP Start => ER;
        public UZP endPoint => JR;
        public Point2D tangentAt(double t) => LQ(t);

        // The parameters where the curve's pieces begin and end.
        public virtual IEnumerable<double> EU => new[] { TRange.Min, TRange.Max };

        // Points at the ends of the given number of equal steps over each piece.
        public IEnumerable<UZP> BR(int steps) =>
            (UU.Any() ? UU.Cast<GSM>() : new[] { this }).SelectMany(piece => piece.TRange.GriddedValues(steps).Select(piece.VQ));
        public UZP JR => VQ(TRange.Max);
        public UZP CR => VQ(TRange.Middle);
        public UZP KR => JR;
        public UZP RR => JR;
        public EBM UR => new EBM(ER, JR);
        public object GR { get; set; }
        public IEnumerable<ETE> FlattenedToBasicCurves => UU;
        // The point in space at the parameter: a plane curve lies in z = 0; curves moved in space say otherwise.
        public virtual QZP FD(double t) => DerivativeInSpace(t, 0);

        // The derivative of the given order of the point in space (order 0 the point).
        protected internal virtual QZP DerivativeInSpace(double t, int order) => order == 0 ? VQ(t).WOIT() : Derivative(t, order).WOIT();
        public virtual IEnumerable<ETE> UU => this is ETE piece ? new[] { piece } : Enumerable.Empty<ETE>();
        // The same curve run the other way, over the same parameter range: a piece reversed, a
        // curve of pieces as its pieces reversed in reverse order.
        public GSM KK() => this is ETE piece ? piece.KK() : UU.Any() ? ESM.P(UU.Reverse().Select(p => (GSM)p.KK()).ToList()) : ETE.Reversed(this);

        // The step of the central differences: small against the parameter span.
        private double Step => 1e-5 * Math.Max(Math.Abs(TRange.Spread), 1e-9);

        // The derivative of the given order by central differences (order 0 is the point).
        protected internal virtual UZP Derivative(double t, int order)
        {
            if (order == 0) return VQ(t);
            double h = Step;
            return UZP.EYDG(UZP.HVIT(Derivative(t + h, order - 1), Derivative(t - h, order - 1)), 2.0 * h);
        }

        public EZP DK(double t, int order)
        {
            UZP d = Derivative(t, order);
            return new EZP(d.QOA, d.ROA, 0.0);
        }

        public EZP DerivativeAt(double t, int order) => DK(t, order);

        public double SK(double t) => Derivative(t, 1).PXET;

        // The coordinates x (UK) and y (JK) as functions of the parameter.
        public DGE UK => new TGE((t, n) => Derivative(t, n).QOA);
        public DGE JK => new TGE((t, n) => Derivative(t, n).ROA);

        // The direction angle of the derivative of the given order, as a function of the parameter.
        public DGE DU(int order) => new TGE((t, n) => Angle(t, order, n));
        public DGE KD(int order) => DU(order);

        private double Angle(double t, int order, int n)
        {
            if (n == 0) return Derivative(t, order).PXET;
            if (n == 1)
            {
                UZP d = Derivative(t, order), dd = Derivative(t, order + 1);
                return (d.QOA * dd.ROA - d.ROA * dd.QOA) / d.MYDG(d);
            }
            double h = Step;
            return (Angle(t + h, order, n - 1) - Angle(t - h, order, n - 1)) / (2.0 * h);
        }

        // The radius of curvature at the parameter.
        public double PC(double t)
        {
            UZP d1 = Derivative(t, 1), d2 = Derivative(t, 2);
            return Math.Pow(d1.XEY, 3) / Math.Abs(d1.QOA * d2.ROA - d1.ROA * d2.QOA);
        }

        public UZP QR => Derivative(TRange.Max, 1).LUUG();

        public CEN HU(int count) =>
            new CEN(TRange.GriddedValues(Math.Max(1, count - 1)).Select(VQ));

        // Parameters from count equal steps, each step halved up to depth times while its
        // midpoint lies further than the tolerances from the chord.
        public IEnumerable<double> PR(int count, int depth, double tolerance, double relativeTolerance)
        {
            var grid = TRange.GriddedValues(Math.Max(1, count)).ToList();
            var result = new List<double> { grid[0] };
            for (int i = 1; i < grid.Count; i++)
                Refine(grid[i - 1], grid[i], depth, tolerance, relativeTolerance, result);
            return result;
        }

        private void Refine(double a, double b, int depth, double tolerance, double relativeTolerance, List<double> result)
        {
            double m = 0.5 * (a + b);
            UZP pa = VQ(a), pb = VQ(b);
            UZP chordMiddle = UZP.EYDG(UZP.FUCT(pa, pb), 2.0);
            double deviation = UZP.HVIT(VQ(m), chordMiddle).XEY;
            if (depth > 0 && deviation > tolerance + relativeTolerance * UZP.HVIT(pb, pa).XEY)
            {
                Refine(a, m, depth - 1, tolerance, relativeTolerance, result);
                Refine(m, b, depth - 1, tolerance, relativeTolerance, result);
            }
            else
                result.Add(b);
        }

        // The curve drawn as a polyline through the given number of points.
        public WYM OQ(int count, PYM pen = null, DYM fill = null)
        {
            var line = new NBM(HU(count));
            if (pen != null) line.EU.DT = pen;
            if (fill != null) line.EU.UT = fill;
            return line;
        }

        // The adaptive samples of PR with the arc length up to each and its point.
        public IEnumerable<Tuple<double, double, UZP>> WR(int count, double tolerance, double relativeTolerance, int depth = 10)
        {
            double length = 0.0;
            UZP? previous = null;
            foreach (double t in PR(count, depth, tolerance, relativeTolerance))
            {
                UZP point = VQ(t);
                if (previous.HasValue) length += UZP.HVIT(point, previous.Value).XEY;
                previous = point;
                yield return Tuple.Create(t, length, point);
            }
        }

        public CEN IR(int count, int depth, double tolerance, double relativeTolerance) =>
            new CEN(PR(count, depth, tolerance, relativeTolerance).Select(VQ));

        // The same at the tolerances the curve drawings use (1e-10, absolute and relative).
        public CEN IR(int count, int depth) => IR(count, depth, 1e-10, 1e-10);

        // Count points spread evenly by arc length, through the samples of WR refined up to depth times.
        public CEN SD(int count, int depth, double tolerance, double relativeTolerance) =>
            SD(count, WR(count, tolerance, relativeTolerance, depth).ToList());

        // Count points spread evenly along the curve by arc length, placed through the samples
        // of (parameter, arc length to it, point) that WR gives.
        public CEN SD(int count, List<Tuple<double, double, UZP>> samples)
        {
            var result = new CEN();
            if (samples.Count == 0 || count < 1) return result;
            double total = samples[samples.Count - 1].Item2;
            int j = 1;
            for (int i = 0; i < count; i++)
            {
                double s = count == 1 ? 0.0 : total * i / (count - 1);
                while (j < samples.Count - 1 && samples[j].Item2 < s) j++;
                var a = samples[Math.Max(0, j - 1)];
                var b = samples[Math.Min(j, samples.Count - 1)];
                double f = b.Item2 > a.Item2 ? (s - a.Item2) / (b.Item2 - a.Item2) : 0.0;
                result.Add(VQ(a.Item1 + f * (b.Item1 - a.Item1)));
            }
            return result;
        }

        // The part over the parameters from min to max.
        public virtual ETE VJ(double min, double max, bool extend) => new Piece(this, new DoubleRange(min, max));
        public GSM VJ(DoubleRange range, bool extend = false) => VJ(range.Min, range.Max, extend);

        // The basic piece that holds the parameter, on this curve's own parameter (the last piece
        // starting at or before it; the first below the range).
        public virtual ETE MU(double t)
        {
            ETE found = null;
            foreach (ETE piece in UU)
            {
                if (found == null || piece.TRange.Min <= t) found = piece;
                else break;
            }
            return found;
        }

        // The curve itself, as a curve (a piece is the curve that MU looks into again).
        public GSM HR => this;

        public virtual double BD(double radius) => Roots(t => VQ(t).XEY - radius, false).DefaultIfEmpty(double.NaN).First();

        // Parameters where the polar angle (order 0) or the tangent angle (order 1) is the angle.
        public IEnumerable<double> RD(double angle, int order = 0) =>
            Roots(t => Math.IEEERemainder((order == 0 ? VQ(t).PXET : SK(t)) - angle, 2.0 * Math.PI), true);

        // The parameter of the range where the curve crosses the y axis (x = 0: a tooth's centre line), NaN where it
        // does not: the cut point of a cutter's tip that crosses its tooth's centre line (WSU.TrimFilletCurve keeps
        // the side of positive x), and where a fillet's root chord 2x is 0 (GZD's AGMA search starts above it).
        public double AD(DoubleRange range) => Roots(t => VQ(t).QOA, false, range).DefaultIfEmpty(double.NaN).First();

        // Crossings with the other curve, refined by Newton steps from the crossing polyline segments.
        // Each basic piece of either curve is sampled and refined on its own, so a short piece and a
        // crossing at a join of pieces are kept; a crossing at a join is given once. They come in the order of this curve's parameter.
        public List<GRN> SQ(GSM other)
        {
            var result = new List<GRN>();
            foreach (GSM p in Basic(this))
                foreach (GSM q in Basic(other))
                    foreach (GRN g in Crossings(p, q))
                        if (result.All(r => Math.Abs(r.UT - g.UT) > 1e-9))
                            result.Add(g);
            return result.OrderBy(g => g.UT).ToList();
        }

        // The basic pieces, each on the curve's own parameter, or the curve itself.
        private static IEnumerable<GSM> Basic(GSM curve) => curve.UU.Any() ? curve.UU.Cast<GSM>() : new[] { curve };

        private static IEnumerable<GRN> Crossings(GSM p, GSM q)
        {
            var s = p.TRange.GriddedValues(Samples).ToList();
            var t = q.TRange.GriddedValues(Samples).ToList();
            var a = s.Select(p.VQ).ToList();
            var b = t.Select(q.VQ).ToList();
            for (int i = 1; i < a.Count; i++)
                for (int j = 1; j < b.Count; j++)
                {
                    if (!SegmentsCross(a[i - 1], a[i], b[j - 1], b[j], out double u, out double v)) continue;
                    double si = s[i - 1] + u * (s[i] - s[i - 1]), tj = t[j - 1] + v * (t[j] - t[j - 1]);
                    for (int n = 0; n < 20; n++)
                    {
                        UZP f = UZP.HVIT(p.VQ(si), q.VQ(tj));
                        UZP da = p.Derivative(si, 1), db = q.Derivative(tj, 1);
                        double det = -da.QOA * db.ROA + db.QOA * da.ROA;
                        if (det == 0.0 || f.XEY < 1e-14) break;
                        si -= (-db.ROA * f.QOA + db.QOA * f.ROA) / det;
                        tj -= (-da.ROA * f.QOA + da.QOA * f.ROA) / det;
                    }
                    if (!p.TRange.ContainsApproximately(si, 1e-12) || !q.TRange.ContainsApproximately(tj, 1e-12)) continue;
                    yield return new GRN(si, tj, p.VQ(si));
                }
        }

        // True when the curves cross: a crossing where their tangents differ, so that a stretch
        // the two share does not count.
        public bool HK(GSM P) => SQ(P).Any(g =>
        {
            UZP a = Derivative(g.UT, 1), b = P.Derivative(g.MT, 1);
            return Math.Abs(a.QOA * b.ROA - a.ROA * b.QOA) > 1e-6 * a.XEY * b.XEY;
        });

        // The crossings with the other curve.
        public IEnumerable<HRN> PD(GSM other) => SQ(other).Select(g => new HRN(g.UT, g.MT, VQ(g.UT), other.VQ(g.MT)));

        // The candidate with the least distance; with interiorOnly, those at an end of this curve are left out.
        public HRN EC(IEnumerable<HRN> candidates, bool interiorOnly) =>
            candidates.Where(c => c != null && !(interiorOnly && AtEnd(c.MT))).OrderBy(c => c.RT).FirstOrDefault();

        // The closest approach of the two curves (a crossing where they cross), from the nearest
        // pair of samples refined by turns of nearest-point searches on each curve. With
        // interiorOnly, an approach at an end of either curve gives null.
        public HRN EC(GSM other, bool interiorOnly)
        {
            var s = TRange.GriddedValues(Samples).ToList();
            var t = other.TRange.GriddedValues(Samples).ToList();
            var a = s.Select(VQ).ToList();
            var b = t.Select(other.VQ).ToList();
            int bi = -1, bj = -1;
            double best = double.PositiveInfinity;
            for (int i = 0; i < a.Count; i++)
                for (int j = 0; j < b.Count; j++)
                {
                    double d = UZP.HVIT(a[i], b[j]).XEY;
                    if (d < best) { best = d; bi = i; bj = j; }
                }
            if (bi < 0) return null;
            double si = s[bi], tj = t[bj];
            for (int k = 0; k < 50; k++)
            {
                tj = other.Nearest(VQ(si), tj);
                si = Nearest(other.VQ(tj), si);
            }
            if (interiorOnly && (AtEnd(si) || other.AtEnd(tj))) return null;
            return new HRN(si, tj, VQ(si), other.VQ(tj));
        }

        // The parameter near the guess whose point is nearest to the point (Newton steps on the
        // squared distance, kept within TRange).
        internal double Nearest(UZP point, double guess)
        {
            double t = guess;
            for (int k = 0; k < 20; k++)
            {
                UZP r = UZP.HVIT(VQ(t), point), d1 = Derivative(t, 1), d2 = Derivative(t, 2);
                double g = r.MYDG(d1), dg = d1.MYDG(d1) + r.MYDG(d2);
                // Where the curvature term fails (a cut's second derivative near the end of its motion's
                // range), the step is the one that takes the point onto the curve (Gauss-Newton).
                if (dg <= 0.0 || double.IsNaN(dg)) dg = d1.MYDG(d1);
                if (!(dg > 0.0)) break;
                double next = TRange.Clip(t - g / dg);
                if (Math.Abs(next - t) < 1e-15 * Math.Max(1.0, Math.Abs(t))) { t = next; break; }
                t = next;
            }
            return t;
        }

        private bool AtEnd(double t) => Math.Abs(t - TRange.Min) <= 1e-9 * Math.Max(TRange.Spread, 1e-12) || Math.Abs(t - TRange.Max) <= 1e-9 * Math.Max(TRange.Spread, 1e-12);

        private static bool SegmentsCross(UZP p1, UZP p2, UZP q1, UZP q2, out double u, out double v)
        {
            UZP r = UZP.HVIT(p2, p1), s = UZP.HVIT(q2, q1), qp = UZP.HVIT(q1, p1);
            double cross = r.QOA * s.ROA - r.ROA * s.QOA;
            u = v = double.NaN;
            if (cross == 0.0) return false;
            u = (qp.QOA * s.ROA - qp.ROA * s.QOA) / cross;
            v = (qp.QOA * r.ROA - qp.ROA * r.QOA) / cross;
            return u >= 0.0 && u <= 1.0 && v >= 0.0 && v <= 1.0;
        }

        // Roots of the function over TRange (or the range given): sign changes on a grid, refined by bisection; an end
        // within rounding (1e-12) of a root, as a curve cut at one, is one.
        private IEnumerable<double> Roots(Func<double, double> f, bool angular, DoubleRange range = null)
        {
            var ts = (range ?? TRange).GriddedValues(Samples).ToList();
            double prevT = ts[0], prevF = f(prevT);
            if (Math.Abs(prevF) <= 1e-12) yield return prevT;
            for (int i = 1; i < ts.Count; i++)
            {
                double t = ts[i], ft = f(t);
                if (ft == 0.0 || (i == ts.Count - 1 && Math.Abs(ft) <= 1e-12)) yield return t;
                else if (prevF * ft < 0.0 && (!angular || Math.Abs(prevF - ft) < Math.PI))
                {
                    double lo = prevT, hi = t, flo = prevF;
                    for (int n = 0; n < 60; n++)
                    {
                        double m = 0.5 * (lo + hi), fm = f(m);
                        if (flo * fm <= 0.0) hi = m;
                        else { lo = m; flo = fm; }
                    }
                    yield return 0.5 * (lo + hi);
                }
                prevT = t;
                prevF = ft;
            }
        }
    
        // The curve with each of its basic pieces moved in the plane by the transform given for it.
        public GSM ED(Func<GSM, WTE> P) => Transform(P);

        public virtual GSM Transform(Func<GSM, WTE> P) => ESM.P((UU.Any() ? UU.Cast<GSM>() : new[] { this }).Select(piece => (GSM)new Moved(piece, P(piece))));

        private sealed class Moved : ETE
        {
            private readonly GSM curve;
            private readonly double[,] matrix;

            public Moved(GSM curve, KGE transform)
            {
                this.curve = curve;
                matrix = transform.Matrix(0.0, 0);
            }

            public override DoubleRange TRange => curve.TRange;
            public override UZP VQ(double t) => Derivative(t, 0);

            // Points take the whole transform, derivatives only its rotation part.
            protected internal override UZP Derivative(double t, int order)
            {
                UZP d = curve.Derivative(t, order);
                double w = order == 0 ? 1.0 : 0.0;
                return new UZP(matrix[0, 0] * d.QOA + matrix[0, 1] * d.ROA + matrix[0, 3] * w,
                               matrix[1, 0] * d.QOA + matrix[1, 1] * d.ROA + matrix[1, 3] * w);
            }
        }

        private sealed class Piece : ETE
        {
            private readonly GSM curve;
            private readonly DoubleRange range;

            public Piece(GSM curve, DoubleRange range)
            {
                this.curve = curve;
                this.range = range;
            }

            public override DoubleRange TRange => range;
            public override UZP VQ(double t) => curve.VQ(t);
            protected internal override UZP Derivative(double t, int order) => curve.Derivative(t, order);
            protected internal override QZP DerivativeInSpace(double t, int order) => curve.DerivativeInSpace(t, order);
        }
    }
}

using System;
using System.Collections.Generic;
using CALLEMEX.Geometry.TwoD.Curves;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    // An elliptical arc: centre JQ, semi-axes a along x and b along y. Its parameter τ over CQ gives
    // the point JQ + (−a·sin τ, −b·cos τ), on a circle the point at the polar angle 3π/2 − τ, so a
    // rising τ runs clockwise. Its static members make circular arcs.
    public class NHE : LZM
    {
        public NHE(UZP centre, double semiAxisX, double semiAxisY, DoubleRange angles)
        {
            JQ = centre;
            SemiAxisX = semiAxisX;
            SemiAxisY = semiAxisY;
            CQ = new JNP(angles.Min, angles.Max, true);
        }

        public UZP JQ { get; }
        public double SemiAxisX { get; }
        public double SemiAxisY { get; }
        public DoubleRange CQ { get; }
        public override DoubleRange TRange => CQ;
        public override BasicCurveTypes QD => BasicCurveTypes.Undefined;

        public override UZP VQ(double t) => Derivative(t, 0);

        protected internal override UZP Derivative(double t, int order)
        {
            double a = t + order * Math.PI / 2.0;
            UZP d = new UZP(-SemiAxisX * Math.Sin(a), -SemiAxisY * Math.Cos(a));
            return order == 0 ? UZP.FUCT(JQ, d) : d;
        }

        // Elliptical arc about a centre: semi-axis xAxis along x and yAxis along y, over the parameters
        // from the smaller of the two to the larger.
        public static NHE GA(UZP centre, double xAxis, double yAxis, double startAngle, double endAngle) =>
            new NHE(centre, xAxis, yAxis, DoubleRange.CreateRangeExplicit(startAngle, endAngle));

        // The circular arc over the parameters τ of the range (the polar angles 3π/2 − τ), run clockwise.
        public static IZM DA(UZP centre, double radius, DoubleRange angles) =>
            new IZM(centre, radius, new DoubleRange(1.5 * Math.PI - angles.Min, 1.5 * Math.PI - angles.Max));

        // The circular arc over the polar angles, run clockwise, or anticlockwise when reversed.
        public static IZM QA(UZP centre, double radius, DoubleRange angles, bool reversed) =>
            reversed ? new IZM(centre, radius, Math.Min(angles.Min, angles.Max), Math.Max(angles.Min, angles.Max)) : new IZM(centre, radius, angles);

        // The shorter arc of the radius from start to end, its centre to the right of start-to-end
        // (running clockwise) when centreRight is set, else to the left (running anticlockwise).
        public static IZM IA(UZP start, UZP end, double radius, bool centreRight)
        {
            UZP chord = UZP.HVIT(end, start);
            double half = chord.XEY / 2.0;
            double offset = Math.Sqrt(Math.Max(0.0, radius * radius - half * half)) * (centreRight ? 1.0 : -1.0);
            UZP centre = new UZP(start.QOA + chord.QOA / 2.0 + offset * chord.ROA / chord.XEY, start.ROA + chord.ROA / 2.0 - offset * chord.QOA / chord.XEY);
            return ArcBetween(centre, radius, start, end);
        }

        // The smaller circle through the point tangent to both lines, in the corner of the two lines
        // where the point lies, as the arc from where it touches the first line to the second.
        public static IZM PA(UZP point, EBM first, EBM second)
        {
            UZP corner = first.KJ(second), q = UZP.HVIT(point, corner);
            UZP n1 = Normal(first, point), n2 = Normal(second, point);
            // The centre lies at ρ·w from the corner, w a unit distance from both lines.
            double det = n1.QOA * n2.ROA - n1.ROA * n2.QOA;
            UZP w = new UZP((n2.ROA - n1.ROA) / det, (n1.QOA - n2.QOA) / det);
            double a = w.MYDG(w) - 1.0, b = -2.0 * w.MYDG(q), c = q.MYDG(q);
            double root = Math.Sqrt(Math.Max(0.0, b * b - 4.0 * a * c));
            double rho = Math.Min((-b - root) / (2.0 * a), (-b + root) / (2.0 * a));
            UZP centre = UZP.FUCT(corner, UZP.SOIT(rho, w));
            return ArcBetween(centre, rho, UZP.HVIT(centre, UZP.SOIT(rho, n1)), UZP.HVIT(centre, UZP.SOIT(rho, n2)));
        }

        // The fillet of the radius tangent to both curves, nearest to where they meet; where no
        // circle of that radius fits between the curves, the largest that does (its radius below
        // the one asked, as SYD and YBD's largest edge radius take it), else null.
        public static IZM FA(GSM first, GSM second, double radius)
        {
            IZM fillet = FilletOfRadius(first, second, radius);
            if (fillet != null) return fillet;
            double fits = 0.0, tooLarge = radius;
            for (int i = 0; i < 60; i++)
            {
                double trial = 0.5 * (fits + tooLarge);
                IZM candidate = FilletOfRadius(first, second, trial);
                if (candidate == null) tooLarge = trial;
                else { fits = trial; fillet = candidate; }
            }
            return fillet;
        }

        private static IZM FilletOfRadius(GSM first, GSM second, double radius)
        {
            Closest(first, second, out double t1, out double t2);
            UZP corner = first.VQ(t1);
            IZM best = null;
            double bestDistance = double.PositiveInfinity;
            foreach (double s1 in new[] { 1.0, -1.0 })
                foreach (double s2 in new[] { 1.0, -1.0 })
                {
                    if (!SolveFillet(first, second, radius, s1, s2, t1, t2, out double u1, out double u2)) continue;
                    UZP a = first.VQ(u1), b = second.VQ(u2);
                    double distance = UZP.HVIT(a, corner).XEY + UZP.HVIT(b, corner).XEY;
                    if (distance < bestDistance)
                    {
                        bestDistance = distance;
                        UZP centre = UZP.FUCT(a, UZP.SOIT(s1 * radius, UnitNormal(first, u1)));
                        best = ArcBetween(centre, radius, a, b);
                    }
                }
            return best;
        }

        private static bool SolveFillet(GSM first, GSM second, double radius, double s1, double s2, double t1, double t2, out double u1, out double u2)
        {
            u1 = t1;
            u2 = t2;
            UZP Residual(double a, double b) => UZP.HVIT(UZP.FUCT(first.VQ(a), UZP.SOIT(s1 * radius, UnitNormal(first, a))), UZP.FUCT(second.VQ(b), UZP.SOIT(s2 * radius, UnitNormal(second, b))));
            double h1 = 1e-7 * Math.Max(1.0, first.TRange.Spread), h2 = 1e-7 * Math.Max(1.0, second.TRange.Spread);
            for (int i = 0; i < 100; i++)
            {
                UZP f = Residual(u1, u2);
                if (f.XEY < 1e-12 * Math.Max(1.0, radius))
                    return OnCurve(first, u1) && OnCurve(second, u2);
                UZP j1 = UZP.EYDG(UZP.HVIT(Residual(u1 + h1, u2), f), h1), j2 = UZP.EYDG(UZP.HVIT(Residual(u1, u2 + h2), f), h2);
                double det = j1.QOA * j2.ROA - j2.QOA * j1.ROA;
                if (det == 0.0 || double.IsNaN(det)) return false;
                u1 -= (f.QOA * j2.ROA - j2.QOA * f.ROA) / det;
                u2 -= (j1.QOA * f.ROA - f.QOA * j1.ROA) / det;
                if (double.IsNaN(u1) || double.IsNaN(u2)) return false;
            }
            // Newton stalls at the rounding of the curves' normals (on a curve metres from the origin over a tiny
            // parameter range, above 1e-12 m): a centre met to 1e-6 of the radius still fits.
            return Residual(u1, u2).XEY < 1e-6 * radius && OnCurve(first, u1) && OnCurve(second, u2);
        }

        // Whether the parameter lies on the curve, also on a piece run backwards (its range from
        // the larger parameter to the smaller, as GSM.VJ makes it).
        private static bool OnCurve(GSM curve, double t) =>
            t >= Math.Min(curve.TRange.Min, curve.TRange.Max) - 1e-9 && t <= Math.Max(curve.TRange.Min, curve.TRange.Max) + 1e-9;

        private static void Closest(GSM first, GSM second, out double t1, out double t2)
        {
            const int count = 60;
            t1 = first.TRange.Min;
            t2 = second.TRange.Min;
            double best = double.PositiveInfinity;
            for (int i = 0; i <= count; i++)
            {
                double a = first.TRange.Denormalised(i / (double)count);
                UZP p = first.VQ(a);
                for (int k = 0; k <= count; k++)
                {
                    double b = second.TRange.Denormalised(k / (double)count);
                    double distance = UZP.HVIT(p, second.VQ(b)).XEY;
                    if (distance < best)
                    {
                        best = distance;
                        t1 = a;
                        t2 = b;
                    }
                }
            }
        }

        private static UZP UnitNormal(GSM curve, double t)
        {
            UZP d = curve.Derivative(t, 1);
            return new UZP(-d.ROA / d.XEY, d.QOA / d.XEY);
        }

        // The unit normal of the line towards the side of the point.
        private static UZP Normal(EBM line, UZP point)
        {
            UZP n = new UZP(-line.HE.ROA, line.HE.QOA);
            return line.NE(point) < 0.0 ? n.GEY() : n;
        }

        // The shorter arc about the centre from the point a to the point b.
        private static IZM ArcBetween(UZP centre, double radius, UZP a, UZP b)
        {
            double start = UZP.HVIT(a, centre).PXET;
            return new IZM(centre, radius, start, start + Math.IEEERemainder(UZP.HVIT(b, centre).PXET - start, 2.0 * Math.PI));
        }
    }
}

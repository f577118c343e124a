using System;
using System.Collections.Generic;
using CALLEMEX.Geometry.TwoD.Curves;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    // An elliptical arc: centre JQ, semi-axes along x and y, over the angles CQ of its parameter.
    // Its static members make circular arcs.
    public class NHE : LZM
    {
        public NHE(UZP centre, double semiAxisX, double semiAxisY, DoubleRange angles)
        {
            JQ = centre;
            SemiAxisX = semiAxisX;
            SemiAxisY = semiAxisY;
            CQ = angles;
        }

        public UZP JQ { get; }
        public double SemiAxisX { get; }
        public double SemiAxisY { get; }
        public DoubleRange CQ { get; }
        public override DoubleRange TRange => CQ;
        public override BasicCurveTypes QD => BasicCurveTypes.Undefined;

        public override UZP VQ(double t) => new UZP(JQ.QOA + SemiAxisX * Math.Cos(t), JQ.ROA + SemiAxisY * Math.Sin(t));

        protected internal override UZP Derivative(double t, int order)
        {
            if (order == 0) return VQ(t);
            double a = t + order * Math.PI / 2.0;
            return new UZP(SemiAxisX * Math.Cos(a), SemiAxisY * Math.Sin(a));
        }

        // Elliptical arc about a centre: semi-axis xAxis along x and yAxis along y.
        public static NHE GA(UZP centre, double xAxis, double yAxis, double startAngle, double endAngle) =>
            new NHE(centre, xAxis, yAxis, DoubleRange.CreateRangeExplicit(startAngle, endAngle));

        public static IZM DA(UZP centre, double radius, DoubleRange angles) => new IZM(centre, radius, angles);

        // As DA; reversed runs the angles the other way.
        public static IZM QA(UZP centre, double radius, DoubleRange angles, bool reversed) =>
            new IZM(centre, radius, reversed ? DoubleRange.CreateRangeExplicit(angles.Max, angles.Min) : angles);

        // The arc of the radius between two points, bowing to the right of start-to-end when bowRight is set, else to the left.
        public static IZM IA(UZP start, UZP end, double radius, bool bowRight)
        {
            UZP chord = UZP.HVIT(end, start);
            double half = chord.XEY / 2.0;
            double offset = Math.Sqrt(Math.Max(0.0, radius * radius - half * half));
            UZP left = new UZP(-chord.ROA / chord.XEY, chord.QOA / chord.XEY);
            double side = bowRight ? 1.0 : -1.0;
            UZP centre = new UZP(start.QOA + chord.QOA / 2.0 + side * offset * left.QOA, start.ROA + chord.ROA / 2.0 + side * offset * left.ROA);
            return ArcBetween(centre, radius, start, end);
        }

        // The circle tangent to the first line at the point and tangent to the second line.
        public static IZM PA(UZP point, EBM first, EBM second)
        {
            UZP n1 = Normal(first), n2 = Normal(second);
            double cos = n1.MYDG(n2);
            double d = UZP.HVIT(point, second.FM()).MYDG(n2);
            double best = double.NaN;
            foreach (double sign in new[] { 1.0, -1.0 })
            {
                double s = d / (sign - cos);
                if (!double.IsInfinity(s) && !double.IsNaN(s) && (double.IsNaN(best) || Math.Abs(s) < Math.Abs(best))) best = s;
            }
            UZP centre = UZP.FUCT(point, UZP.SOIT(best, n1));
            UZP touch = UZP.HVIT(centre, UZP.SOIT(UZP.HVIT(centre, second.FM()).MYDG(n2), n2));
            return ArcBetween(centre, Math.Abs(best), point, touch);
        }

        // The fillet of the radius tangent to both curves, nearest to where they meet.
        public static IZM FA(GSM first, GSM second, double radius)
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
                    return first.TRange.ContainsApproximately(u1, 1e-9) && second.TRange.ContainsApproximately(u2, 1e-9);
                UZP j1 = UZP.EYDG(UZP.HVIT(Residual(u1 + h1, u2), f), h1), j2 = UZP.EYDG(UZP.HVIT(Residual(u1, u2 + h2), f), h2);
                double det = j1.QOA * j2.ROA - j2.QOA * j1.ROA;
                if (det == 0.0 || double.IsNaN(det)) return false;
                u1 -= (f.QOA * j2.ROA - j2.QOA * f.ROA) / det;
                u2 -= (j1.QOA * f.ROA - f.QOA * j1.ROA) / det;
                if (double.IsNaN(u1) || double.IsNaN(u2)) return false;
            }
            return false;
        }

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

        private static UZP Normal(EBM line) => new UZP(-line.HE.ROA, line.HE.QOA);

        // The shorter arc about the centre between two points on it, running anticlockwise.
        private static IZM ArcBetween(UZP centre, double radius, UZP a, UZP b)
        {
            double start = UZP.HVIT(a, centre).PXET, end = UZP.HVIT(b, centre).PXET;
            while (end < start) end += 2.0 * Math.PI;
            if (end - start > Math.PI)
            {
                double from = end - 2.0 * Math.PI;
                return new IZM(centre, radius, DoubleRange.CreateRangeExplicit(Math.Min(from, start), Math.Max(from, start)));
            }
            return new IZM(centre, radius, DoubleRange.CreateRangeExplicit(start, end));
        }
    }
}

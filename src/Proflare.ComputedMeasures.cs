using System;
using System.Collections.Generic;
using System.Linq;
using CALLEMEX.Gears.Manufacturing.Cylindrical;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    // The members of the written tooth form Proflare that the program's callers use and Proflare does not
    // hold: its radii and form points from the sampled sections, the chamfer and main profile angles,
    // the fillet's undercut of the involute, the distance of a point from the form and the rolled length.
    public sealed partial class Proflare
    {
        private const int Samples = 50;

        // The length rolled along the curve P up to a parameter, from its start if TT, else from its end.
        public static DGE OJ(GSM P, bool TT) => new TGE((t, order) =>
        {
            double from = TT ? P.TRange.Min : P.TRange.Max;
            if (order == 0)
                return TT ? ArcLength(P, from, t) : ArcLength(P, t, from);
            const double h = 1e-6;
            double speed(double u) => Math.Sqrt(Math.Pow(P.Derivative(u, 1).QOA, 2) + Math.Pow(P.Derivative(u, 1).ROA, 2)) * (TT ? 1 : -1);
            if (order == 1)
                return speed(t);
            return (speed(t + h) - speed(t - h)) / (2 * h);
        });

        private static double ArcLength(GSM curve, double a, double b)
        {
            const int steps = 200;
            double h = (b - a) / steps, sum = 0.0;
            for (int i = 0; i <= steps; i++)
            {
                UZP d = curve.Derivative(a + i * h, 1);
                double speed = Math.Sqrt(d.QOA * d.QOA + d.ROA * d.ROA);
                sum += (i == 0 || i == steps ? 1 : i % 2 == 1 ? 4 : 2) * speed;
            }
            return sum * h / 3.0;
        }

        // The sections there are, from the tip down.
        public IEnumerable<GSM> HX => this.Select(kv => kv.Value);

        public HHE DM => new HHE(FilletProfile);

        // The basic pieces of the section, on the form's parameter (as UU gives them).
        internal IEnumerable<ETE> SectionPieces(FlankSections P)
        {
            int index = lookup[P];
            if (index < 0)
                return Enumerable.Empty<ETE>();
            DoubleRange span = SpanOf(index);
            double tolerance = 1e-12 * Math.Max(1.0, Math.Abs(span.Max));
            return UU.Where(p => p.TRange.Min >= span.Min - tolerance && p.TRange.Max <= span.Max + tolerance);
        }

        private static IEnumerable<UZP> Points(GSM curve) => curve == null ? Enumerable.Empty<UZP>() : curve.HU(Samples);

        private static double Radius(IEnumerable<UZP> points, bool outer)
        {
            var radii = points.Select(p => p.XEY).ToList();
            if (radii.Count == 0)
                return double.NaN;
            return outer ? radii.Max() : radii.Min();
        }

        // The root and the tip radius, as the first-commit callers take them (Geometry: XCL root
        // diameter, FCL tip diameter; ManufacturedGear.RootRadius; ERM: root against root form);
        // an internal form's root is its outermost radius, signed as RootRadius is (negative).
        public double EE => OriginSign() * Radius(HX.SelectMany(Points), IsInternal);
        public double JE => Radius(HX.SelectMany(Points), true);

        // The radius where the main profile ends at the tip (Geometry.ICL, tip form diameter), else
        // the outermost radius.
        public double KE => Radius(MainProfile != null ? Points(MainProfile) : HX.SelectMany(Points), true);

        // The radius where the main profile starts at the root (Geometry.PCL, root form diameter),
        // else the innermost radius.
        public double QE => Radius(MainProfile != null ? Points(MainProfile) : HX.SelectMany(Points), false);

        // The ends of the main profile at the root and at the tip (an internal form's root end is
        // its outer one).
        public UZP LE => MainProfile == null ? UZP.COA : ((MainProfile.ER.XEY <= MainProfile.JR.XEY) != IsInternal ? MainProfile.ER : MainProfile.JR);
        public UZP GE => MainProfile == null ? UZP.COA : ((MainProfile.ER.XEY <= MainProfile.JR.XEY) != IsInternal ? MainProfile.JR : MainProfile.ER);

        // The form point: where the main profile meets the fillet at the root.
        public UZP HE => LE;

        // The transverse pressure angle of the chamfer at the tip form point: the angle between its
        // tangent there and the radius; NaN without a chamfer.
        public double XJ()
        {
            GSM chamfer = ChamferProfile;
            if (chamfer == null)
                return double.NaN;
            double t = chamfer.ER.XEY <= chamfer.JR.XEY ? chamfer.TRange.Min : chamfer.TRange.Max;
            return AngleToRadius(chamfer.VQ(t), chamfer.LQ(t));
        }

        // The angle between the tangent of the main profile at the tip form point and the tooth
        // centre line; NaN without a main profile. An internal form's tip form point is the main
        // profile's inner end, and its tooth centre line lies half a pitch (RackHeight) beyond the
        // space centre on the y axis, on the side the tangent leans away from.
        public double NJ()
        {
            GSM main = MainProfile;
            if (main == null)
                return double.NaN;
            double t = (main.ER.XEY <= main.JR.XEY) != IsInternal ? main.TRange.Max : main.TRange.Min;
            UZP d = main.LQ(t);
            return Math.Atan2(Math.Abs(d.QOA), Math.Abs(d.ROA)) + (IsInternal ? RackHeight : 0.0);
        }

        private static double AngleToRadius(UZP point, UZP tangent)
        {
            double cos = Math.Abs(point.QOA * tangent.QOA + point.ROA * tangent.ROA) / (point.XEY * Math.Sqrt(tangent.QOA * tangent.QOA + tangent.ROA * tangent.ROA));
            return Math.Acos(Math.Min(1.0, cos));
        }

        // How far the fillet cuts into the involute of the gear P of normal thickness TT: the
        // greatest arc by which a fillet point above the base circle lies inside it; 0 when none does.
        public double AE(EYM P, double TT)
        {
            Undercut(P, TT, out double depth);
            return depth;
        }

        // The fillet point of that greatest undercut; UZP.COA when there is none.
        public UZP IE(EYM P, double TT) => Undercut(P, TT, out double _);

        private UZP Undercut(EYM gear, double normalThickness, out double depth)
        {
            depth = 0.0;
            UZP deepest = UZP.COA;
            GSM fillet = FilletProfile;
            if (fillet == null)
                return deepest;
            double baseRadius = Math.Abs(CGM.GT(gear));
            double referenceDiameter = Math.Abs(CGM.RT(gear));
            // An internal form's involute bounds its space, centred on the y axis: half a pitch less the
            // tooth's half angle, and a fillet point beyond it lies in the tooth.
            double share = CGM.RU(gear, normalThickness) / referenceDiameter;
            double halfAngle = (IsInternal ? RackHeight - share : share) + XBP.NU(CGM.UT(gear));
            foreach (UZP point in fillet.HU(Samples))
            {
                if (point.XEY <= baseRadius)
                    continue;
                double involuteAngle = halfAngle - XBP.NU(Math.Acos(baseRadius / point.XEY));
                double inside = OriginSign() * (involuteAngle - Math.Atan2(point.QOA, point.ROA)) * point.XEY;
                if (inside > depth)
                {
                    depth = inside;
                    deepest = point;
                }
            }
            return deepest;
        }

        // The distance of P from the form in the transverse plane.
        public double AM(ref QZP P) => FM(ref P, out QZP _);

        // The distance of P from the form, with the nearest point of the form at P's height; the
        // nearest point is QZP.KOA when the form is empty.
        public double FM(ref QZP P, out QZP TT)
        {
            TT = QZP.KOA;
            var curves = HX.ToList();
            if (curves.Count == 0)
                return double.NaN;
            double x = P.QOA, y = P.ROA, best = double.PositiveInfinity;
            UZP nearest = UZP.COA;
            foreach (GSM curve in curves)
            {
                DoubleRange range = curve.TRange;
                double step = (range.Max - range.Min) / Samples, bestT = range.Min, bestD = double.PositiveInfinity;
                for (int i = 0; i <= Samples; i++)
                {
                    double t = range.Min + i * step;
                    UZP q = curve.VQ(t);
                    double d = (q.QOA - x) * (q.QOA - x) + (q.ROA - y) * (q.ROA - y);
                    if (d < bestD) { bestD = d; bestT = t; }
                }
                double lo = Math.Max(range.Min, bestT - step), hi = Math.Min(range.Max, bestT + step);
                for (int i = 0; i < 60; i++)
                {
                    double a = lo + (hi - lo) / 3.0, b = hi - (hi - lo) / 3.0;
                    UZP qa = curve.VQ(a), qb = curve.VQ(b);
                    double da = (qa.QOA - x) * (qa.QOA - x) + (qa.ROA - y) * (qa.ROA - y);
                    double db = (qb.QOA - x) * (qb.QOA - x) + (qb.ROA - y) * (qb.ROA - y);
                    if (da < db) hi = b; else lo = a;
                }
                UZP found = curve.VQ(0.5 * (lo + hi));
                double distance = (found.QOA - x) * (found.QOA - x) + (found.ROA - y) * (found.ROA - y);
                if (distance < best) { best = distance; nearest = found; }
            }
            TT = new QZP(nearest.QOA, nearest.ROA, P.IOA);
            return Math.Sqrt(best);
        }
    }
}

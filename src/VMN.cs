using System.Linq;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    // Helpers for point curves (CEN).
    public static class VMN
    {
        // Interpolated y at x, extrapolated beyond the ends, or held flat, or NaN.
        public static double DT(CEN curve, double x, bool extrapolate = true, bool flat = false) =>
            curve.XPUG(x, extrapolate ? ExtrapolationOptions.Extrapolate : flat ? ExtrapolationOptions.Flat : ExtrapolationOptions.None);

        public static double UT(CEN curve, double x) => curve.YNUG(x);

        // Whether x lies within the x range of the curve.
        public static bool ET(CEN curve, double x) => curve.Count > 0 && x >= curve.Min(p => p.QOA) && x <= curve.Max(p => p.QOA);

        // Mirror in the y axis (x -> -x).
        public static CEN IT(CEN curve) => new CEN(curve.Select(p => new UZP(-p.QOA, p.ROA)));

        // Mirror in the x axis (y -> -y).
        public static CEN PT(CEN curve) => new CEN(curve.Select(p => new UZP(p.QOA, -p.ROA)));

        // The points in reverse order.
        public static CEN NT(CEN curve) => new CEN(Enumerable.Reverse(curve));

        // Whether two curves hold the same points.
        public static bool P(CEN a, CEN b) => b != null && a.Count == b.Count && a.Zip(b, (p, q) => p.QOA == q.QOA && p.ROA == q.ROA).All(s => s);
    }
}

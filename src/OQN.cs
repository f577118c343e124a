using System;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    // Finds where a function of one variable is zero inside a range. A Root search looks for a
    // change of sign and refines it by bisection; a TangentClose search finds where the function
    // comes closest to zero (as a function that touches zero without crossing it) and accepts
    // that place when the value is within the value tolerance. UT() gives NaN when there is none.
    public class OQN
    {
        public enum SearchType
        {
            Root,
            TangentClose
        }

        private const int Samples = 100;
        private readonly CRN function;
        private readonly CRN check;
        private readonly DoubleRange range;
        private readonly double tolerance;
        private readonly double valueTolerance;

        // The function searched, and the function whose value within the value tolerance accepts
        // a place found (often the same function).
        public OQN(CRN function, CRN check, DoubleRange range, double tolerance, double valueTolerance)
        {
            this.function = function;
            this.check = check;
            this.range = range;
            this.tolerance = tolerance;
            this.valueTolerance = valueTolerance;
        }

        public SearchType DT { get; set; } = SearchType.Root;

        public double UT() => DT == SearchType.TangentClose ? Closest() : Root();

        private double F(double x) => function(x);

        private double Root()
        {
            double lo = Math.Min(range.Min, range.Max), hi = Math.Max(range.Min, range.Max);
            double a = lo, fa = F(a);
            for (int i = 1; i <= Samples; i++)
            {
                double b = lo + (hi - lo) * i / Samples, fb = F(b);
                if (Math.Abs(check(a)) <= valueTolerance) return a;
                if (!double.IsNaN(fa * fb) && fa * fb < 0.0)
                {
                    while (b - a > tolerance)
                    {
                        double m = 0.5 * (a + b), fm = F(m);
                        if (fa * fm <= 0.0) b = m;
                        else { a = m; fa = fm; }
                    }
                    return 0.5 * (a + b);
                }
                a = b;
                fa = fb;
            }
            return Math.Abs(check(a)) <= valueTolerance ? a : double.NaN;
        }

        // The smallest |f| on a grid, refined by golden section search in the cells beside it.
        private double Closest()
        {
            double lo = Math.Min(range.Min, range.Max), hi = Math.Max(range.Min, range.Max);
            double step = (hi - lo) / Samples, best = double.NaN, bestValue = double.PositiveInfinity;
            for (int i = 0; i <= Samples; i++)
            {
                double x = lo + step * i, v = Math.Abs(F(x));
                if (v < bestValue) { best = x; bestValue = v; }
            }
            if (double.IsNaN(best)) return double.NaN;
            double a = Math.Max(lo, best - step), b = Math.Min(hi, best + step);
            const double g = 0.6180339887498949;
            double c = b - g * (b - a), d = a + g * (b - a);
            double fc = Math.Abs(F(c)), fd = Math.Abs(F(d));
            while (b - a > tolerance)
            {
                if (fc < fd) { b = d; d = c; fd = fc; c = b - g * (b - a); fc = Math.Abs(F(c)); }
                else { a = c; c = d; fc = fd; d = a + g * (b - a); fd = Math.Abs(F(d)); }
            }
            double x0 = 0.5 * (a + b), v0 = Math.Abs(F(x0));
            if (v0 > bestValue) { x0 = best; v0 = bestValue; }
            return Math.Abs(check(x0)) <= valueTolerance ? x0 : double.NaN;
        }
    }
}

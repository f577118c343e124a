using System;
using System.Collections.Generic;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    // Root finder: brackets a sign change from the starting guesses (or by scanning the range) and refines it.
    public class IRN : FRN
    {
        private const int ScanIntervals = 100;
        private readonly CRN function;
        private readonly DoubleRange range;
        private readonly double tolerance;
        private readonly double stepTolerance;
        private readonly object[] arguments;
        private readonly List<double> guesses = new List<double>();

        public IRN(CRN function, DoubleRange range, double tolerance, double stepTolerance, params object[] arguments)
        {
            this.function = function;
            this.range = range;
            this.tolerance = tolerance;
            this.stepTolerance = stepTolerance;
            this.arguments = arguments ?? Array.Empty<object>();
        }

        // First step away from a starting guess when looking for a sign change.
        public double WU { get; set; } = double.NaN;

        // Growth of the step between tries when looking for a sign change.
        public double BU { get; set; } = 1.2;

        // Most iterations when refining a bracket.
        public int FD { get; set; } = 200;

        // Set when the last search found a root.
        public bool NM { get; private set; }

        // Set when the last search found a root where the function is close to zero.
        public bool RM { get; private set; }

        // When set, the root is looked for only inside the range.
        public bool CM { get; set; } = true;

        // When set, a sign change whose refined point is not close to zero (a jump of the function) is no root: the search
        // goes on past it.
        public bool YM { get; set; }

        // Interpolation used to refine a bracket: Linear is false position, anything else Brent.
        public InterpolationMethods FM { get; set; }

        public void QD(double guess) => guesses.Add(guess);

        public UZP CU()
        {
            double root = FU();
            return new UZP(root, double.IsNaN(root) ? double.NaN : Evaluate(root));
        }

        public double FU()
        {
            double root = Search();
            NM = !double.IsNaN(root);
            RM = NM && Math.Abs(Evaluate(root)) <= Math.Sqrt(tolerance);
            return root;
        }

        private double Search()
        {
            double min = range.Min, max = range.Max;
            // A root free to lie outside the range is still looked for first between its ends.
            if (!CM && guesses.Count == 0)
            {
                double fMin = Evaluate(min), fMax = Evaluate(max);
                if (!double.IsNaN(fMin) && !double.IsNaN(fMax) && Math.Sign(fMin) != Math.Sign(fMax))
                    return Refine(min, fMin, max, fMax);
            }
            List<double> starts = guesses.Count > 0 ? guesses : new List<double> { 0.5 * (min + max) };
            foreach (double start in starts)
            {
                double x0 = CM ? Clamp(start, min, max) : start;
                double f0 = Evaluate(x0);
                if (Math.Abs(f0) <= tolerance) return x0;
                double step = !double.IsNaN(WU) && WU > 0 ? WU : (max - min) / 50.0;
                if (!(step > 0)) step = Math.Max(Math.Abs(x0), 1.0) * 0.01;
                foreach (int direction in new[] { 1, -1 })
                {
                    double a = x0, fa = f0, h = step;
                    for (int i = 0; i < 60; i++)
                    {
                        double b = a + direction * h;
                        if (CM && (b < min || b > max))
                        {
                            b = Clamp(b, min, max);
                            if (b == a) break;
                        }
                        double fb = Evaluate(b);
                        if (!double.IsNaN(fa) && !double.IsNaN(fb) && Math.Sign(fa) != Math.Sign(fb) && Root(Refine(a, fa, b, fb), out double root))
                            return root;
                        a = b;
                        fa = fb;
                        h *= BU;
                        if (CM && (a == min || a == max)) break;
                    }
                }
            }
            double previous = min, fPrevious = Evaluate(min);
            if (Math.Abs(fPrevious) <= tolerance) return min;
            for (int i = 1; i <= ScanIntervals; i++)
            {
                double x = min + (max - min) * i / ScanIntervals;
                double fx = Evaluate(x);
                if (Math.Abs(fx) <= tolerance) return x;
                if (!double.IsNaN(fPrevious) && !double.IsNaN(fx) && Math.Sign(fPrevious) != Math.Sign(fx) && Root(Refine(previous, fPrevious, x, fx), out double root))
                    return root;
                previous = x;
                fPrevious = fx;
            }
            return double.NaN;
        }

        private double Evaluate(double x) => function(x, arguments);

        private bool Root(double x, out double root)
        {
            root = x;
            return !YM || (!double.IsNaN(x) && Math.Abs(Evaluate(x)) <= Math.Sqrt(tolerance));
        }

        private static double Clamp(double x, double min, double max) => double.IsNaN(min) || double.IsNaN(max) ? x : Math.Max(min, Math.Min(max, x));

        private double Refine(double a, double fa, double b, double fb) => FM == InterpolationMethods.Linear ? FalsePosition(a, fa, b, fb) : Brent(a, fa, b, fb);

        // Illinois false position.
        private double FalsePosition(double a, double fa, double b, double fb)
        {
            int side = 0;
            for (int i = 0; i < FD; i++)
            {
                double c = (a * fb - b * fa) / (fb - fa);
                double fc = Evaluate(c);
                // A trial the function cannot give (NaN) inside the bracket: no root is found there.
                if (double.IsNaN(fc)) return double.NaN;
                if (Math.Abs(fc) <= tolerance || Math.Abs(b - a) <= stepTolerance) return c;
                if (Math.Sign(fc) == Math.Sign(fb))
                {
                    b = c;
                    fb = fc;
                    if (side == -1) fa /= 2.0;
                    side = -1;
                }
                else
                {
                    a = c;
                    fa = fc;
                    if (side == 1) fb /= 2.0;
                    side = 1;
                }
            }
            return double.NaN;
        }

        private double Brent(double a, double fa, double b, double fb)
        {
            if (Math.Abs(fa) < Math.Abs(fb))
            {
                (a, b) = (b, a);
                (fa, fb) = (fb, fa);
            }
            double c = a, fc = fa, d = b - a;
            bool bisected = true;
            for (int i = 0; i < FD; i++)
            {
                if (Math.Abs(fb) <= tolerance || Math.Abs(b - a) <= stepTolerance) return b;
                double s;
                if (fa != fc && fb != fc)
                    s = a * fb * fc / ((fa - fb) * (fa - fc)) + b * fa * fc / ((fb - fa) * (fb - fc)) + c * fa * fb / ((fc - fa) * (fc - fb));
                else
                    s = b - fb * (b - a) / (fb - fa);
                double lower = (3.0 * a + b) / 4.0;
                if (!(s > Math.Min(lower, b) && s < Math.Max(lower, b)) ||
                    (bisected && Math.Abs(s - b) >= Math.Abs(b - c) / 2.0) ||
                    (!bisected && Math.Abs(s - b) >= Math.Abs(c - d) / 2.0))
                {
                    s = (a + b) / 2.0;
                    bisected = true;
                }
                else
                {
                    bisected = false;
                }
                double fs = Evaluate(s);
                if (double.IsNaN(fs)) return double.NaN;
                d = c;
                c = b;
                fc = fb;
                if (Math.Sign(fa) != Math.Sign(fs))
                {
                    b = s;
                    fb = fs;
                }
                else
                {
                    a = s;
                    fa = fs;
                }
                if (Math.Abs(fa) < Math.Abs(fb))
                {
                    (a, b) = (b, a);
                    (fa, fb) = (fb, fa);
                }
            }
            return double.NaN;
        }
    }
}

/*
 * Brent's method: golden-section steps mixed with parabolic steps, searched inside a shrinking
 * bracket. CU splits the range into UE parts, runs one bounded search in each and keeps the result
 * with the lowest value. Each search starts from the best of the guesses, clamped into its part,
 * or from the golden-section point. The function is always called with the same argument array.
 */
using System;
using System.Collections.Generic;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    // Minimiser over a range (Brent's method), started from the best of the starting guesses.
    public class YRN : FRN
    {
        /// <summary>
        /// (3 - √5) / 2, the fraction of the bracket that a golden-section step covers.
        /// </summary>
        private const double GoldenSection = 0.3819660112501051;
        private readonly CRN function;
        private readonly DoubleRange range;
        private readonly double tolerance;
        private readonly double stepTolerance;
        private readonly object[] arguments;
        private readonly List<double> guesses = new List<double>();

        public YRN(CRN function, DoubleRange range, double tolerance, double stepTolerance, params object[] arguments)
        {
            this.function = function;
            this.range = range;
            this.tolerance = tolerance;
            this.stepTolerance = stepTolerance;
            // A null array becomes an empty one, so function never receives null.
            this.arguments = arguments ?? Array.Empty<object>();
        }

        // The number of equal parts of the range that are each searched, the lowest minimum kept: 1, the whole
        // range, as its callers (PED, FillDistance) set it.
        public int UE { get; set; } = 1;

        private const int MostIterations = 200;

        // When set, a search that has not converged gives NaN; BG then holds the best point found.
        public bool CM { get; set; } = true;

        // The best point found so far: the position and the value there.
        public UZP BG { get; private set; } = UZP.COA;

        /// <summary>
        /// Guesses build up across calls, are never cleared, and apply to every part.
        /// </summary>
        public void QD(double guess) => guesses.Add(guess);

        public double FU() => CU().QOA;

        public UZP CU()
        {
            // The range may be given in either order. UE of 0 or less counts as 1; the range 0..10
            // with UE = 2 is searched as [0, 5] and [5, 10].
            double low = Math.Min(range.Min, range.Max), part = (Math.Max(range.Min, range.Max) - low) / Math.Max(1, UE);
            UZP best = UZP.COA;
            for (int i = 0; i < Math.Max(1, UE); i++)
            {
                UZP found = CU(low + i * part, low + (i + 1) * part);
                // A NaN found.ROA never replaces best, because the comparison is false, unless
                // best.ROA is itself NaN.
                if (double.IsNaN(best.ROA) || found.ROA < best.ROA)
                    best = found;
            }
            return best;
        }

        private UZP CU(double a, double b)
        {
            // Reset for each part, so after a search over several parts BG describes the last part
            // searched, not necessarily the best one.
            BG = UZP.COA;
            // Without guesses the search starts at the golden point of the part: 3.82 for [0, 10].
            double x = a + GoldenSection * (b - a), fx = double.NaN;
            foreach (double guess in guesses)
            {
                // A guess outside the part is moved to its nearer end.
                double g = Math.Max(a, Math.Min(b, guess));
                double fg = Evaluate(g);
                if (double.IsNaN(fx) || fg < fx)
                {
                    x = g;
                    fx = fg;
                }
            }
            if (double.IsNaN(fx)) fx = Evaluate(x);
            // x is the best point so far, w the second best and v the previous w. d is the last
            // step and e the step before it.
            double w = x, v = x, fw = fx, fv = fx, d = 0.0, e = 0.0;
            for (int i = 0; i < MostIterations; i++)
            {
                double middle = 0.5 * (a + b);
                // Combines a relative and an absolute tolerance. For example, stepTolerance 1e-8,
                // tolerance 1e-10 and x = 2 give tolerance1 = 2.01e-8.
                double tolerance1 = stepTolerance * Math.Abs(x) + tolerance, tolerance2 = 2.0 * tolerance1;
                // Since max(x - a, b - x) equals |x - middle| + (b - a) / 2, this stops once both
                // ends of the bracket are within tolerance2 of x.
                if (Math.Abs(x - middle) <= tolerance2 - 0.5 * (b - a))
                    return BG = new UZP(x, fx);
                // A parabolic step is tried only after the step before last was larger than
                // tolerance1.
                if (Math.Abs(e) > tolerance1)
                {
                    // Fits a parabola through x, w and v. Its vertex lies at x + p / q, and the
                    // sign of q is moved into p so that q ≥ 0.
                    double r = (x - w) * (fx - fv), q = (x - v) * (fx - fw), p = (x - v) * q - (x - w) * r;
                    q = 2.0 * (q - r);
                    if (q > 0.0) p = -p;
                    q = Math.Abs(q);
                    double previous = e;
                    e = d;
                    // The parabolic step is refused unless it is under half the step before last
                    // and lands strictly inside (a, b); otherwise a golden-section step goes into
                    // the larger side of the bracket.
                    if (Math.Abs(p) >= Math.Abs(0.5 * q * previous) || p <= q * (a - x) || p >= q * (b - x))
                    {
                        e = x >= middle ? a - x : b - x;
                        d = GoldenSection * e;
                    }
                    else
                    {
                        d = p / q;
                        double trial = x + d;
                        // Keeps trial points at least tolerance2 away from either end.
                        if (trial - a < tolerance2 || b - trial < tolerance2) d = middle > x ? tolerance1 : -tolerance1;
                    }
                }
                else
                {
                    e = x >= middle ? a - x : b - x;
                    d = GoldenSection * e;
                }
                // Every step is at least tolerance1 long, so no two evaluations fall at almost the
                // same point.
                double u = Math.Abs(d) >= tolerance1 ? x + d : x + (d > 0 ? tolerance1 : -tolerance1);
                double fu = Evaluate(u);
                // While fx is NaN any new value is accepted. A NaN fu fails every comparison and
                // is treated as worse.
                if (fu <= fx || double.IsNaN(fx))
                {
                    // The bracket shrinks to the side that contains the new best point u.
                    if (u >= x) a = x; else b = x;
                    v = w; fv = fw;
                    w = x; fw = fx;
                    x = u; fx = fu;
                }
                else
                {
                    if (u < x) a = u; else b = u;
                    // A worse u can still become the second or third best, which keeps the
                    // parabola fitted to the lowest values found.
                    if (fu <= fw || w == x)
                    {
                        v = w; fv = fw;
                        w = u; fw = fu;
                    }
                    else if (fu <= fv || v == x || v == w)
                    {
                        v = u; fv = fu;
                    }
                }
                BG = new UZP(x, fx);
            }
            // Reached only after 200 iterations without convergence. BG holds the best point
            // found, and with CM false that point is returned as if the search had converged.
            BG = new UZP(x, fx);
            return CM ? UZP.COA : BG;
        }

        private double Evaluate(double x) => function(x, arguments);
    }
}

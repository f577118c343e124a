/*
 * Callers build a TRN with the function, the range, both tolerances and any extra arguments, may
 * add starting guesses with QD, and then call FU. FU returns the best x and leaves its value in
 * MinimumValue. When there are guesses, FU runs one Brent search per guess on a window around it,
 * clipped to the range. Consider keeps the lowest non-NaN value seen. Guesses are never cleared,
 * so a later FU call searches them all again.
 */
using System;
using System.Collections.Generic;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    // Finds where a function of one variable is least inside a range: Brent's minimisation about
    // each starting guess (or over the whole range without one), keeping the best result. A
    // search ends when x is within the tolerance or the value changes by less than its relative tolerance.
    public class TRN
    {
        /// <summary>
        /// Golden-section fraction of the interval, used for the starting point and for every
        /// golden step.
        /// </summary>
        private const double Golden = 0.3819660112501051;
        private readonly CRN function;
        private readonly DoubleRange range;
        private readonly double tolerance;
        private readonly double valueTolerance;
        private readonly object[] arguments;
        /// <summary>
        /// Starting points added by QD; they stay across FU calls.
        /// </summary>
        private readonly List<double> guesses = new List<double>();

        public TRN(CRN function, DoubleRange range, double tolerance, double valueTolerance, params object[] arguments)
        {
            this.function = function;
            this.range = range;
            this.tolerance = tolerance;
            this.valueTolerance = valueTolerance;
            // A null argument array becomes an empty one, so the function always receives an
            // array.
            this.arguments = arguments ?? Array.Empty<object>();
        }

        // Most iterations of one local search.
        public int FD { get; set; } = 200;

        public void QD(double guess) => guesses.Add(guess);

        // The value at the minimum that FU found last.
        public double MinimumValue { get; private set; } = double.NaN;

        public double FU()
        {
            // best stays NaN until some evaluation is non-NaN; starting bestValue at +infinity
            // lets the first finite value win.
            double best = double.NaN, bestValue = double.PositiveInfinity;
            if (guesses.Count == 0)
                Consider(Brent(range.Min, range.Max), ref best, ref bestValue);
            // Window half-width shrinks as guesses are added: with Spread 10 and 4 guesses half is
            // 2.5, so each window is at most 5 wide. With one guess the Max with 2 keeps half at
            // 5.
            double half = range.Spread / Math.Max(2, guesses.Count);
            foreach (double guess in guesses)
            {
                double a = Math.Max(range.Min, guess - half), b = Math.Min(range.Max, guess + half);
                // When clipping leaves no width (a >= b), the guess itself is evaluated instead of
                // searched.
                Consider(a < b ? Brent(a, b) : guess, ref best, ref bestValue);
            }
            // If no point gave a non-NaN value, both the result and MinimumValue are NaN.
            MinimumValue = double.IsNaN(best) ? double.NaN : bestValue;
            return best;
        }

        /// <summary>
        /// Evaluates x again instead of reusing the search's last value. Only a strictly lower
        /// non-NaN value replaces the best, so on a tie the earlier point wins.
        /// </summary>
        private void Consider(double x, ref double best, ref double bestValue)
        {
            double value = Evaluate(x);
            if (!double.IsNaN(value) && value < bestValue)
            {
                best = x;
                bestValue = value;
            }
        }

        private double Evaluate(double x) => function(x, arguments);

        /// <summary>
        /// Brent's method on [a, b]. x is the best point so far, w the second best and v the
        /// previous w. Each step tries a parabola through the three points and falls back to a
        /// golden step, while a and b keep bracketing x and close in on it.
        /// </summary>
        private double Brent(double a, double b)
        {
            // Starts at the golden point: a = 0 and b = 10 give x ≈ 3.82, with w and v equal to
            // it.
            double x = a + Golden * (b - a), w = x, v = x;
            double fx = Evaluate(x), fw = fx, fv = fx;
            // d is the last step and e the step before it; e starts at 0, so the first step is
            // always golden.
            double d = 0.0, e = 0.0;
            for (int i = 0; i < FD; i++)
            {
                double m = 0.5 * (a + b);
                // tol1 combines a relative and an absolute part around x; tol2 is twice that.
                double tol1 = tolerance * Math.Abs(x) + tolerance, tol2 = 2.0 * tol1;
                // The left side equals max(x - a, b - x) minus tol2, so the search stops once x
                // lies within tol2 of both bracket ends.
                if (Math.Abs(x - m) <= tol2 - 0.5 * (b - a)) break;
                double u;
                bool golden = true;
                if (Math.Abs(e) > tol1)
                {
                    // Fits a parabola through (v, fv), (w, fw) and (x, fx); the step from x to its
                    // vertex is p / q.
                    double r = (x - w) * (fx - fv), q = (x - v) * (fx - fw), p = (x - v) * q - (x - w) * r;
                    q = 2.0 * (q - r);
                    if (q > 0.0) p = -p;
                    q = Math.Abs(q);
                    // The parabolic step is taken only if it is shorter than half the step before
                    // last and lands strictly inside (a, b); otherwise a golden step follows.
                    if (Math.Abs(p) < Math.Abs(0.5 * q * e) && p > q * (a - x) && p < q * (b - x))
                    {
                        e = d;
                        d = p / q;
                        u = x + d;
                        // A parabolic point closer than tol2 to an end is replaced by a tol1 step
                        // toward the midpoint.
                        if (u - a < tol2 || b - u < tol2) d = x < m ? tol1 : -tol1;
                        golden = false;
                    }
                }
                if (golden)
                {
                    // Golden step into the larger of the two segments on either side of x.
                    e = (x < m ? b : a) - x;
                    d = Golden * e;
                }
                // Steps shorter than tol1 are lengthened to tol1, so the new point is measurably
                // different from x.
                u = Math.Abs(d) >= tol1 ? x + d : x + (d > 0.0 ? tol1 : -tol1);
                double fu = Evaluate(u);
                // The new point is no worse, so the bracket shrinks to the side holding u and the
                // points shift down: x becomes w, and w becomes v.
                if (fu <= fx)
                {
                    if (u < x) b = x; else a = x;
                    v = w; fv = fw; w = x; fw = fx; x = u;
                    // fx still holds the old best here. Checked only after four iterations: with
                    // valueTolerance 1e-6 and fu = 2.0, the search stops once the two values
                    // differ by at most 2e-6.
                    bool settled = i > 3 && Math.Abs(fx - fu) <= valueTolerance * Math.Abs(fu);
                    fx = fu;
                    if (settled) break;
                }
                else
                {
                    // The new point is worse, so it becomes a bracket end, and it replaces w or v
                    // when it beats them.
                    if (u < x) a = u; else b = u;
                    if (fu <= fw || w == x) { v = w; fv = fw; w = u; fw = fu; }
                    else if (fu <= fv || v == x || v == w) { v = u; fv = fu; }
                }
            }
            // Returns the best point found, even when FD iterations ran out before either stop
            // test held.
            return x;
        }
    }
}

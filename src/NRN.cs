/*
 * BRN is called with the two parameters and the stored extra arguments. It returns a GRN whose ET
 * and JT are the two residuals, and a null result or one with CT set ends the search with null. PG
 * keeps the current point and result, builds the Jacobian from two extra calls per iteration,
 * solves the 2×2 Newton system, and accepts only steps that lower the residual norm. ST and LT are
 * read during PG, so set them before calling it.
 */
using System;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    /// <summary>
    /// Newton-Raphson root finder for two residuals in two parameters, with a finite-difference
    /// Jacobian and a halving line search, starting from the middle of the search area.
    /// </summary>
    public class NRN
    {
        private readonly BRN function;
        private readonly DoubleRange firstRange;
        private readonly DoubleRange secondRange;
        private readonly double tolerance;
        private readonly double stepTolerance;
        private readonly double differenceStep;
        /// <summary>
        /// Extra arguments passed unchanged to every call of the function.
        /// </summary>
        private readonly object[] arguments;

        public NRN(BRN function, ZNP area, double tolerance, double stepTolerance, double differenceStep)
            : this(function, area.FirstRange, area.SecondRange, tolerance, stepTolerance, differenceStep, Array.Empty<object>())
        {
        }

        public NRN(BRN function, DoubleRange firstRange, DoubleRange secondRange, double tolerance, double stepTolerance, double differenceStep, params object[] arguments)
        {
            this.function = function;
            this.firstRange = firstRange;
            this.secondRange = secondRange;
            this.tolerance = tolerance;
            this.stepTolerance = stepTolerance;
            this.differenceStep = differenceStep;
            // A null arguments array becomes empty, so the function never receives null.
            this.arguments = arguments ?? Array.Empty<object>();
        }

        /// <summary>
        /// Most iterations.
        /// </summary>
        public int ST { get; set; } = 100;

        /// <summary>
        /// How far, as a fraction of each range's spread, the iterates may leave the search area.
        /// </summary>
        public double LT { get; set; } = 0.1;

        /// <summary>
        /// The root, or null when none was found.
        /// </summary>
        public GRN PG()
        {
            double u = firstRange.Middle, v = secondRange.Middle;
            GRN current = function(u, v, arguments);
            for (int i = 0; i < ST; i++)
            {
                // A missing or CT-flagged result stops the search with no root.
                if (current == null || current.CT)
                {
                    return null;
                }
                // Converged when the Euclidean norm of (ET, JT) is within tolerance.
                if (Norm(current) <= tolerance)
                {
                    return current;
                }
                // Forward differences, costing one extra evaluation per parameter.
                double hu = Step(firstRange), hv = Step(secondRange);
                GRN du = function(u + hu, v, arguments);
                GRN dv = function(u, v + hv, arguments);
                if (du == null || dv == null || du.CT || dv.CT)
                {
                    return null;
                }
                // Jacobian entries: a = ∂ET/∂u, b = ∂ET/∂v, c = ∂JT/∂u, d = ∂JT/∂v.
                double a = (du.ET - current.ET) / hu, b = (dv.ET - current.ET) / hv;
                double c = (du.JT - current.JT) / hu, d = (dv.JT - current.JT) / hv;
                // A singular or NaN Jacobian gives no step, so the search ends with null.
                double det = a * d - b * c;
                if (det == 0.0 || double.IsNaN(det))
                {
                    return null;
                }
                // Solves the Newton system J·s = −F with the 2×2 inverse. For ET = u − 1 and JT =
                // v − 2 at (0, 0): a = d = 1, b = c = 0 and det = 1, so stepU = 1 and stepV = 2,
                // which lands on the root.
                double stepU = -(d * current.ET - b * current.JT) / det;
                double stepV = -(a * current.JT - c * current.ET) / det;
                double factor = 1.0;
                GRN trial = null;
                double tu = u, tv = v;
                // Halves the step up to 30 times, down to 2^-29 of the full step, until a valid
                // result with a smaller norm appears.
                for (int j = 0; j < 30; j++)
                {
                    // Trial points are kept within the search area widened by LT on each side.
                    tu = Limit(u + factor * stepU, firstRange);
                    tv = Limit(v + factor * stepV, secondRange);
                    trial = function(tu, tv, arguments);
                    if (trial != null && !trial.CT && Norm(trial) < Norm(current))
                    {
                        break;
                    }
                    factor *= 0.5;
                    trial = null;
                }
                // No trial lowered the norm, so the search fails.
                if (trial == null)
                {
                    return null;
                }
                // The step is measured after clipping, so a point pinned at the widened edge also
                // counts as a small step.
                bool small = Math.Abs(tu - u) <= stepTolerance && Math.Abs(tv - v) <= stepTolerance;
                u = tu;
                v = tv;
                current = trial;
                if (small)
                {
                    // A stalled search is accepted under the looser bound √tolerance; for example,
                    // tolerance 1e-8 accepts a norm up to 1e-4.
                    return Norm(current) <= Math.Sqrt(tolerance) ? current : null;
                }
            }
            // After ST iterations, the last accepted result is returned only if it meets the
            // tolerance. With ST at 0, this checks the starting point.
            return current != null && !current.CT && Norm(current) <= tolerance ? current : null;
        }

        private static double Norm(GRN value) => Math.Sqrt(value.ET * value.ET + value.JT * value.JT);

        private double Step(DoubleRange range)
        {
            // A non-positive differenceStep falls back to 1e-7. For a valid non-zero range the
            // step is capped at 1% of its spread, so 0.1 on a spread of 2 becomes 0.02.
            double h = differenceStep > 0.0 ? differenceStep : 1e-7;
            return range.IsValidAndNonZero() ? Math.Min(h, 0.01 * range.Spread) : h;
        }

        private double Limit(double value, DoubleRange range)
        {
            if (!range.IsValid)
            {
                return value;
            }
            // The margin widens both ends: range [0, 10] with LT 0.1 allows [−1, 11]. An invalid
            // range leaves the value unclipped.
            double margin = LT * range.Spread;
            return DoubleRange.Clip(value, range.Min - margin, range.Max + margin);
        }
    }
}

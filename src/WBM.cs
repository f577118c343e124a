/*
 * The constructor keeps the points in their given order for drawing and a copy sorted by x for
 * evaluation, and it solves the second derivatives once. RC and KC then evaluate the cubic on the
 * interval found by binary search. Outline samples a KDE curve through the unsorted points, or
 * gives the single point alone.
 */
namespace CALLEMEX
{
    using CALLEMEX.MathUtility;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// A natural cubic spline y(x) through points, drawn as a curve through them in their order (the cubic B-spline
    /// through them by chord length, KDE).
    /// </summary>
    public class WBM : WYM
    {
        private readonly double[] x;
        private readonly double[] y;
        private readonly double[] curvature;
        private readonly List<UZP> given;

        public WBM(IEnumerable<UZP> P)
        {
            given = P.ToList();
            // BinarySearch in Evaluate needs ascending x. Neighbouring x values must differ,
            // because an equal pair makes h zero in the divisions.
            var points = given.OrderBy(point => point.QOA).ToList();
            x = points.Select(point => point.QOA).ToArray();
            y = points.Select(point => point.ROA).ToArray();
            curvature = SecondDerivatives(x, y);
        }

        // The x range the spline covers.
        public DoubleRange ED => new DoubleRange(x.First(), x.Last());

        public UZP RC(double P) => new UZP(P, Evaluate(P, out _));

        public override IEnumerable<UZP> Outline
        {
            get
            {
                // A single point has no interval; Evaluate treats it as a constant with slope 0.
                if (x.Length == 1)
                {
                    return new[] { Place(RC(x[0])) };
                }
                // Built from the points in their original order, not the sorted copy, so the drawn
                // curve follows the input order.
                var curve = new KDE(given.Select(point => point.WOIT()), 3);
                // Gives 65 samples at parameters i / 64, from 0 to 1 inclusive; i = 32 gives 0.5.
                return Enumerable.Range(0, 65).Select(i => Place(JZP.EG(curve.LQ(i / 64.0))));
            }
        }

        // The slope dy/dx at P.
        public double KC(double P)
        {
            Evaluate(P, out double slope);
            return slope;
        }

        private double Evaluate(double at, out double slope)
        {
            int n = x.Length;
            if (n == 1)
            {
                slope = 0;
                return y[0];
            }
            int found = Array.BinarySearch(x, at);
            // An exact match gives its own index; otherwise ~found is the insertion point and
            // ~found - 1 is the left neighbour. Clamping to 0..n-2 lets points outside the range
            // extend the end cubics. For x = {0, 1, 3}: at = 2 gives ~2, so i = 1 and the interval
            // is [1, 3]; at = 3 gives 2, which is clamped to 1; at = -1 gives -1, which is clamped
            // to 0.
            int i = Math.Max(0, Math.Min(n - 2, found >= 0 ? found : ~found - 1));
            // a and b always sum to 1; at x[i], a = 1 and b = 0.
            double h = x[i + 1] - x[i], a = (x[i + 1] - at) / h, b = (at - x[i]) / h;
            // The derivative of the cubic below with respect to at, using da/dat = -1/h and db/dat
            // = 1/h.
            slope = (y[i + 1] - y[i]) / h - (3 * a * a - 1) / 6 * h * curvature[i] + (3 * b * b - 1) / 6 * h * curvature[i + 1];
            // The linear interpolation plus the curvature correction. At a knot, a³ - a and b³ - b
            // are both zero, so the curve passes exactly through every point.
            return a * y[i] + b * y[i + 1] + ((a * a * a - a) * curvature[i] + (b * b * b - b) * curvature[i + 1]) * h * h / 6;
        }

        // The second derivatives at the points of a natural spline (zero at both ends).
        private static double[] SecondDerivatives(double[] x, double[] y)
        {
            int n = x.Length;
            var second = new double[n];
            var u = new double[n];
            // Forward sweep of the tridiagonal system for the interior second derivatives. Index 0
            // stays zero in both arrays, which gives the natural condition at the start.
            for (int i = 1; i < n - 1; i++)
            {
                double sigma = (x[i] - x[i - 1]) / (x[i + 1] - x[i - 1]);
                double p = sigma * second[i - 1] + 2;
                second[i] = (sigma - 1) / p;
                u[i] = (y[i + 1] - y[i]) / (x[i + 1] - x[i]) - (y[i] - y[i - 1]) / (x[i] - x[i - 1]);
                u[i] = (6 * u[i] / (x[i + 1] - x[i - 1]) - sigma * u[i - 1]) / p;
            }
            if (n > 0) second[n - 1] = 0;
            // Back substitution from the zero end value. With two points the loop above never
            // runs, all curvatures stay 0 and the spline is a straight line.
            for (int k = n - 2; k >= 0; k--) second[k] = second[k] * second[k + 1] + u[k];
            return second;
        }
    }
}

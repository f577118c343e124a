/*
 * A polynomial made from given coefficients, from a least-squares fit, or by shifting another
 * polynomial. JG finds the real roots in closed form for degrees 1 and 2, and by a sign-change
 * scan refined by bisection for higher degrees. Solve is the elimination used by the fit, and it
 * rewrites the matrix passed to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CALLEMEX
{
    /// <summary>
    /// A polynomial c0 + c1·x + c2·x² + ..., held by its coefficients in ascending powers.
    /// </summary>
    public sealed class WYP
    {
        private readonly double[] coefficients;

        public WYP(List<double> coefficients)
        {
            // Copied to an array, so later changes to the list do not affect the polynomial.
            this.coefficients = coefficients.ToArray();
        }

        // Least-squares fit of the given degree to the points (x, y), from the normal equations.
        public WYP(List<double> x, List<double> y, int degree)
        {
            int n = degree + 1;
            var matrix = new double[n, n + 1];
            for (int k = 0; k < x.Count; k++)
                for (int i = 0; i < n; i++)
                {
                    for (int j = 0; j < n; j++)
                        matrix[i, j] += Math.Pow(x[k], i + j);
                    matrix[i, n] += y[k] * Math.Pow(x[k], i);
                }
            coefficients = Solve(matrix, n);
        }

        // The polynomial q(x) = p(x + offset).
        public WYP(WYP p, double offset)
        {
            int n = p.coefficients.Length;
            coefficients = new double[n];
            // Expands each term c_i·(x + offset)^i by the binomial theorem into the lower powers.
            // For p = x² and offset 1 this yields 1, 2 and 1, the polynomial x² + 2x + 1. An
            // offset of 0 copies p, since Math.Pow(0, 0) is 1.
            for (int i = 0; i < n; i++)
            {
                double binomial = 1;
                for (int j = 0; j <= i; j++)
                {
                    coefficients[j] += p.coefficients[i] * binomial * Math.Pow(offset, i - j);
                    // Steps C(i, j) to C(i, j + 1) by multiplying by (i - j) / (j + 1), so no
                    // factorials are formed.
                    binomial = binomial * (i - j) / (j + 1);
                }
            }
        }

        /// <summary>
        /// Horner's rule from the highest coefficient: for [1, 2, 3] it computes ((3)x + 2)x + 1.
        /// </summary>
        private double ValueAt(double x) => coefficients.Reverse().Aggregate(0.0, (sum, c) => sum * x + c);

        // The real roots.
        public IEnumerable<double> JG()
        {
            int degree = coefficients.Length - 1;
            // Trailing zero coefficients are dropped so that the leading one is nonzero; a
            // constant or all-zero polynomial reaches degree 0 and has no roots.
            while (degree > 0 && coefficients[degree] == 0)
                degree--;
            if (degree == 1)
                return new[] { -coefficients[0] / coefficients[1] };
            if (degree == 2)
            {
                double a = coefficients[2], b = coefficients[1], c = coefficients[0];
                double discriminant = b * b - 4 * a * c;
                if (discriminant < 0)
                    return Enumerable.Empty<double>();
                double root = Math.Sqrt(discriminant);
                // A zero discriminant returns the double root twice. With a > 0 the smaller root
                // comes first.
                return new[] { (-b - root) / (2 * a), (-b + root) / (2 * a) };
            }
            if (degree < 1)
                return Enumerable.Empty<double>();
            // Higher degrees: sign changes within the Cauchy bound, each refined by bisection.
            double bound = 1 + Enumerable.Range(0, degree).Max(i => Math.Abs(coefficients[i] / coefficients[degree]));
            var roots = new List<double>();
            const int steps = 2000;
            // The interval is cut into 2000 equal cells. A cell whose end values differ in sign,
            // or where one end is exactly zero, is bisected.
            for (int s = 0; s < steps; s++)
            {
                double lower = -bound + 2 * bound * s / steps, upper = -bound + 2 * bound * (s + 1) / steps;
                if (Math.Sign(ValueAt(lower)) * Math.Sign(ValueAt(upper)) > 0)
                    continue;
                // 100 halvings shrink the cell below double precision, so the midpoint is the root
                // to machine accuracy.
                for (int i = 0; i < 100; i++)
                {
                    double middle = (lower + upper) / 2;
                    // Keeps whichever half still has the sign change between its ends.
                    if (Math.Sign(ValueAt(lower)) * Math.Sign(ValueAt(middle)) <= 0)
                        upper = middle;
                    else
                        lower = middle;
                }
                roots.Add((lower + upper) / 2);
            }
            return roots;
        }

        // Gaussian elimination with partial pivoting of an n × (n + 1) augmented matrix.
        internal static double[] Solve(double[,] matrix, int n)
        {
            for (int column = 0; column < n; column++)
            {
                // Partial pivoting swaps up the row with the largest entry in this column, from
                // here down, to limit round-off.
                int pivot = Enumerable.Range(column, n - column).OrderByDescending(row => Math.Abs(matrix[row, column])).First();
                for (int j = 0; j <= n; j++)
                {
                    double swap = matrix[column, j];
                    matrix[column, j] = matrix[pivot, j];
                    matrix[pivot, j] = swap;
                }
                // Clears the column below the pivot, leaving an upper-triangular matrix.
                for (int row = column + 1; row < n; row++)
                {
                    double factor = matrix[row, column] / matrix[column, column];
                    for (int j = column; j <= n; j++)
                        matrix[row, j] -= factor * matrix[column, j];
                }
            }
            var result = new double[n];
            // Back substitution from the last row upward, each unknown using those already solved
            // below it.
            for (int row = n - 1; row >= 0; row--)
            {
                double sum = matrix[row, n];
                for (int j = row + 1; j < n; j++)
                    sum -= matrix[row, j] * result[j];
                result[row] = sum / matrix[row, row];
            }
            return result;
        }
    }
}

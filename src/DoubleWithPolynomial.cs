using System;
using System.Collections.Generic;
using System.Linq;

namespace CALLEMEX
{
    /// <summary>
    /// A function of one double given by a polynomial c0 + c1·x + c2·x² + ..., with its slope.
    /// </summary>
    public sealed class DoubleWithPolynomial
    {
        private readonly double[] coefficients;

        public DoubleWithPolynomial(List<double> coefficients)
        {
            this.coefficients = coefficients.ToArray();
        }

        // The polynomial of least degree through the points of values whose slopes at the points
        // of slopes are their Y values.
        public DoubleWithPolynomial(List<UZP> values, List<UZP> slopes)
        {
            int n = values.Count + slopes.Count;
            var matrix = new double[n, n + 1];
            for (int row = 0; row < values.Count; row++)
            {
                for (int i = 0; i < n; i++)
                    matrix[row, i] = Math.Pow(values[row].QOA, i);
                matrix[row, n] = values[row].ROA;
            }
            for (int k = 0; k < slopes.Count; k++)
            {
                int row = values.Count + k;
                for (int i = 1; i < n; i++)
                    matrix[row, i] = i * Math.Pow(slopes[k].QOA, i - 1);
                matrix[row, n] = slopes[k].ROA;
            }
            coefficients = WYP.Solve(matrix, n);
        }

        public double Evaluate(double x) => coefficients.Reverse().Aggregate(0.0, (sum, c) => sum * x + c);

        public double EvaluateDerivative(double x)
        {
            double result = 0;
            for (int i = coefficients.Length - 1; i >= 1; i--)
                result = result * x + i * coefficients[i];
            return result;
        }
    }
}

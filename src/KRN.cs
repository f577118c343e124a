using System;
using System.Linq;
using CALLEMEX.MathUtility;
using CALLEMEX.MathUtility.FunctionInterpolation;

namespace CALLEMEX
{
    // Newton-Raphson solver for a system of equations: the Jacobian is given, or a Newton step is
    // given, or the Jacobian is found by finite differences. Unknowns are kept inside the bounds NG.
    public class KRN
    {
        private const double DefaultDifferenceStep = 1e-07;
        private readonly DRN function;
        private readonly Func<VectorND, MatrixMxN> jacobian;
        private readonly Func<VectorND, VectorND, VectorND> newtonStep;
        private readonly double differenceStep = DefaultDifferenceStep;

        public KRN(DRN function, Func<VectorND, MatrixMxN> jacobian)
        {
            this.function = function;
            this.jacobian = jacobian;
        }

        public KRN(DRN function, Func<VectorND, MatrixMxN> jacobian, VectorND start) : this(function, jacobian)
        {
            XT = start;
        }

        // The step function gives the Newton step for a point and its residual.
        public KRN(DRN function, Func<VectorND, VectorND, VectorND> newtonStep)
        {
            this.function = function;
            this.newtonStep = newtonStep;
        }

        // Finite-difference Jacobian; damped as OG.
        public KRN(DRN function, bool damped)
        {
            this.function = function;
            OG = damped;
        }

        // The precision the function is worked to (the callers' solver precision): a forward difference's step is its
        // square root, where the difference's round-off and truncation errors are alike.
        public KRN(DRN function, double precision, bool damped) : this(function, damped)
        {
            differenceStep = Math.Sqrt(precision);
        }

        // Bounds of the unknowns, one for each.
        public DoubleRange[] NG { get; set; }

        // When set, a step that makes the residual larger is halved until it does not; one that no halving makes smaller fails.
        public bool OG { get; set; }

        public NewtonRaphsonStatus YG { get; private set; }

        // The starting point when none is given to ST.
        public VectorND XT { get; set; }

        public VectorND ST(VectorND start, double residualTolerance, double stepTolerance, double relativeStepTolerance, int maximumIterations, VectorND scale = null, bool unused1 = false, bool unused2 = false)
        {
            VectorND x = Clamp(Copy(start ?? XT));
            VectorND residual = function(x);
            double norm = Norm(residual);
            YG = NewtonRaphsonStatus.MaximumIterationsReached;
            for (int iteration = 0; iteration < maximumIterations; iteration++)
            {
                if (double.IsNaN(norm))
                {
                    YG = NewtonRaphsonStatus.Failed;
                    return x;
                }
                if (norm <= residualTolerance)
                {
                    YG = NewtonRaphsonStatus.Success;
                    return x;
                }
                VectorND step = Step(x, Copy(residual));
                if (step == null || step.Any(double.IsNaN))
                {
                    YG = NewtonRaphsonStatus.Failed;
                    return x;
                }
                double factor = 1.0;
                VectorND next = Clamp(Move(x, step, factor, scale));
                VectorND nextResidual = function(next);
                while (OG && !(Norm(nextResidual) <= norm) && factor > 1e-06)
                {
                    factor /= 2.0;
                    next = Clamp(Move(x, step, factor, scale));
                    nextResidual = function(next);
                }
                if (OG && !(Norm(nextResidual) <= norm))
                {
                    YG = NewtonRaphsonStatus.Failed;
                    return x;
                }
                double change = Enumerable.Range(0, x.Length).Max(i => Math.Abs(next[i] - x[i]) - relativeStepTolerance * Math.Abs(x[i]));
                double newtonChange = Enumerable.Range(0, x.Length).Max(i => Math.Abs(step[i] * (scale == null ? 1.0 : scale[i])) - relativeStepTolerance * Math.Abs(x[i]));
                x = next;
                residual = nextResidual;
                norm = Norm(residual);
                if (change <= stepTolerance)
                {
                    // Converged where Newton's own step is that small, or the residual is. A step that the bounds or the
                    // damping cut to nothing (an unknown held at its bound) leaves the residual unsolved, and fails.
                    YG = norm <= residualTolerance || (newtonChange <= stepTolerance && !double.IsNaN(norm)) ? NewtonRaphsonStatus.Success : NewtonRaphsonStatus.Failed;
                    return x;
                }
            }
            if (norm <= residualTolerance) YG = NewtonRaphsonStatus.Success;
            return x;
        }

        private VectorND Step(VectorND x, VectorND residual)
        {
            if (newtonStep != null) return newtonStep(x, residual);
            double[,] matrix = jacobian != null ? ToArray(jacobian(x)) : DifferenceJacobian(x, residual);
            return Solve(matrix, residual.ToArray());
        }

        private double[,] DifferenceJacobian(VectorND x, VectorND residual)
        {
            int rows = residual.Length, columns = x.Length;
            double[] f0 = residual.ToArray();
            var matrix = new double[rows, columns];
            for (int j = 0; j < columns; j++)
            {
                double h = differenceStep * Math.Max(1.0, Math.Abs(x[j]));
                VectorND shifted = Copy(x);
                shifted[j] += h;
                double[] f1 = function(shifted).ToArray();
                for (int i = 0; i < rows; i++)
                    matrix[i, j] = (f1[i] - f0[i]) / h;
            }
            return matrix;
        }

        // Least-squares solution of J s = r by Gaussian elimination on the normal equations when J is not square.
        private static VectorND Solve(double[,] j, double[] r)
        {
            int rows = j.GetLength(0), n = j.GetLength(1);
            double[,] a;
            double[] b;
            if (rows == n)
            {
                a = (double[,])j.Clone();
                b = (double[])r.Clone();
            }
            else
            {
                a = new double[n, n];
                b = new double[n];
                for (int p = 0; p < n; p++)
                {
                    for (int q = 0; q < n; q++)
                        for (int k = 0; k < rows; k++)
                            a[p, q] += j[k, p] * j[k, q];
                    for (int k = 0; k < rows; k++)
                        b[p] += j[k, p] * r[k];
                }
            }
            // An unknown that no equation depends on (its column vanishes against the others) is
            // not moved; the others are solved for. Only a system with no such pivot at all fails.
            double largest = 0.0;
            foreach (double value in a) largest = Math.Max(largest, Math.Abs(value));
            var pivotRows = new int[n];
            int row = 0;
            for (int c = 0; c < n; c++)
            {
                pivotRows[c] = -1;
                if (row == n) continue;
                int pivot = row;
                for (int i = row + 1; i < n; i++)
                    if (Math.Abs(a[i, c]) > Math.Abs(a[pivot, c])) pivot = i;
                if (Math.Abs(a[pivot, c]) <= 1e-12 * largest) continue;
                for (int k = 0; k < n; k++) (a[row, k], a[pivot, k]) = (a[pivot, k], a[row, k]);
                (b[row], b[pivot]) = (b[pivot], b[row]);
                for (int i = row + 1; i < n; i++)
                {
                    double f = a[i, c] / a[row, c];
                    for (int k = c; k < n; k++) a[i, k] -= f * a[row, k];
                    b[i] -= f * b[row];
                }
                pivotRows[c] = row++;
            }
            // An equation left with no unknown to move must already hold, or the step cannot meet it.
            double bLargest = 0.0;
            foreach (double value in b) bLargest = Math.Max(bLargest, Math.Abs(value));
            for (int i = row; i < n; i++)
                if (Math.Abs(b[i]) > 1e-9 * bLargest) return null;
            if (row == 0) return null;
            var s = new double[n];
            for (int c = n - 1; c >= 0; c--)
            {
                int i = pivotRows[c];
                if (i < 0) continue;
                double sum = b[i];
                for (int k = c + 1; k < n; k++) sum -= a[i, k] * s[k];
                s[c] = sum / a[i, c];
            }
            return new VectorND(s);
        }

        private static double[,] ToArray(MatrixMxN matrix)
        {
            var result = new double[matrix.Rows, matrix.Columns];
            for (int i = 0; i < matrix.Rows; i++)
                for (int k = 0; k < matrix.Columns; k++)
                    result[i, k] = matrix[i, k];
            return result;
        }

        private static VectorND Move(VectorND x, VectorND step, double factor, VectorND scale)
        {
            VectorND result = Copy(x);
            for (int i = 0; i < x.Length; i++)
                result[i] -= factor * step[i] * (scale == null ? 1.0 : scale[i]);
            return result;
        }

        private VectorND Clamp(VectorND x)
        {
            if (NG != null)
                for (int i = 0; i < Math.Min(NG.Length, x.Length); i++)
                    if (NG[i] != null && !double.IsNaN(NG[i].Min) && !double.IsNaN(NG[i].Max))
                        x[i] = Math.Max(NG[i].Min, Math.Min(NG[i].Max, x[i]));
            return x;
        }

        private static VectorND Copy(VectorND x) => new VectorND(x.ToArray());

        private static double Norm(VectorND residual)
        {
            double norm = 0.0;
            foreach (double value in residual)
            {
                if (double.IsNaN(value)) return double.NaN;
                norm = Math.Max(norm, Math.Abs(value));
            }
            return norm;
        }
    }
}

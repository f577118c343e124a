using System;
using System.Linq;
using CALLEMEX.MathUtility;

namespace CALLEMEX.NodalAnalysis
{
    /// <summary>
    /// A square matrix over a number of nodes with six degrees of freedom each (three
    /// translations, three rotations), addressed by node pair and degree-of-freedom pair.
    /// </summary>
    public class NodalMatrix : IAN
    {
        public const int DegreesOfFreedomPerNode = 6;

        private readonly double[,] values;

        public NodalMatrix(int numberOfNodes)
        {
            WOW = numberOfNodes;
            values = new double[numberOfNodes * DegreesOfFreedomPerNode, numberOfNodes * DegreesOfFreedomPerNode];
        }

        public int WOW { get; }

        public double this[int nodeI, int nodeJ, int freedomI, int freedomJ]
        {
            get { return values[nodeI * DegreesOfFreedomPerNode + freedomI, nodeJ * DegreesOfFreedomPerNode + freedomJ]; }
            set { values[nodeI * DegreesOfFreedomPerNode + freedomI, nodeJ * DegreesOfFreedomPerNode + freedomJ] = value; }
        }

        public MatrixMxN DenseMatrix => new MatrixMxN((double[,])values.Clone());

        public int ZYUG(ENN P, int TT) => P.HOO * DegreesOfFreedomPerNode + TT;

        /// <summary>
        /// The inverse over the degrees of freedom that the matrix holds (those with a non-zero
        /// diagonal term), by Gauss-Jordan elimination with partial pivoting; the other rows and
        /// columns stay zero. Of a stiffness this gives the compliance.
        /// </summary>
        public NodalMatrix ADUG()
        {
            int[] held = Enumerable.Range(0, values.GetLength(0)).Where(i => values[i, i] != 0.0).ToArray();
            int n = held.Length;
            double[,] a = new double[n, 2 * n];
            for (int i = 0; i < n; i++)
            {
                for (int j = 0; j < n; j++)
                {
                    a[i, j] = values[held[i], held[j]];
                }
                a[i, n + i] = 1.0;
            }
            for (int column = 0; column < n; column++)
            {
                int pivot = column;
                for (int row = column + 1; row < n; row++)
                {
                    if (Math.Abs(a[row, column]) > Math.Abs(a[pivot, column]))
                    {
                        pivot = row;
                    }
                }
                if (a[pivot, column] == 0.0)
                {
                    throw new InvalidOperationException("The nodal matrix is singular.");
                }
                for (int j = 0; j < 2 * n; j++)
                {
                    double swap = a[column, j];
                    a[column, j] = a[pivot, j];
                    a[pivot, j] = swap;
                }
                double scale = 1.0 / a[column, column];
                for (int j = 0; j < 2 * n; j++)
                {
                    a[column, j] *= scale;
                }
                for (int row = 0; row < n; row++)
                {
                    double factor = a[row, column];
                    if (row != column && factor != 0.0)
                    {
                        for (int j = 0; j < 2 * n; j++)
                        {
                            a[row, j] -= factor * a[column, j];
                        }
                    }
                }
            }
            NodalMatrix inverse = new NodalMatrix(WOW);
            for (int i = 0; i < n; i++)
            {
                for (int j = 0; j < n; j++)
                {
                    inverse.values[held[i], held[j]] = a[i, n + j];
                }
            }
            return inverse;
        }

        /// <summary>
        /// The sum of two matrices over the same nodes; matrices that hold different degrees of
        /// freedom are so merged into one.
        /// </summary>
        public static NodalMatrix HVIT(NodalMatrix P, NodalMatrix TT)
        {
            NodalMatrix sum = new NodalMatrix(Math.Max(P.WOW, TT.WOW));
            foreach (NodalMatrix part in new[] { P, TT })
            {
                for (int i = 0; i < part.values.GetLength(0); i++)
                {
                    for (int j = 0; j < part.values.GetLength(1); j++)
                    {
                        sum.values[i, j] += part.values[i, j];
                    }
                }
            }
            return sum;
        }
    }
}

/*
 * Dense double matrix held in a two-dimensional array, with in-place sum, difference, scaling and
 * block writes, and a direct linear solver. VectorND derives from it as a one-column matrix, so
 * JTUG reads the right-hand side through the flat Data copy and builds its answer as a new vector.
 * The in-place methods loop over this matrix's own size and index the other operand with the same
 * indices, so that operand must be at least as large.
 */
using System;

namespace CALLEMEX.MathUtility
{
    public class MatrixMxN : GenericMatrix<double, MatrixMxN>
    {
        /// <summary>
        /// Row-major storage; Rows and Columns are read from its two dimensions.
        /// </summary>
        private readonly double[,] values;

        public MatrixMxN(int rows, int columns)
        {
            values = new double[rows, columns];
        }

        public MatrixMxN(double[,] values)
        {
            // Clones the array so later writes by the caller do not reach this matrix.
            this.values = (double[,])values.Clone();
        }

        public MatrixMxN(MatrixMxN other) : this(other.values) { }

        public override int Rows => values.GetLength(0);
        public override int Columns => values.GetLength(1);

        public double this[int row, int column]
        {
            get => values[row, column];
            set => values[row, column] = value;
        }

        /// <summary>
        /// A new flat array in row-major order, because a two-dimensional .NET array stores its
        /// rows one after another. A 2×3 matrix gives r0c0, r0c1, r0c2, r1c0, r1c1, r1c2. Changes
        /// to the returned array do not reach the matrix.
        /// </summary>
        public override double[] Data
        {
            get
            {
                var data = new double[Rows * Columns];
                Buffer.BlockCopy(values, 0, data, 0, data.Length * sizeof(double));
                return data;
            }
        }

        // Writes the block into this matrix with its first element at (row, column).
        public void CHUG(int row, int column, MatrixMxN block)
        {
            // A block running past the edge throws IndexOutOfRangeException after the elements
            // before that point are written.
            for (int i = 0; i < block.Rows; i++)
                for (int j = 0; j < block.Columns; j++)
                    values[row + i, column + j] = block[i, j];
        }

        public void FUY(MatrixMxN other)
        {
            for (int i = 0; i < Rows; i++)
                for (int j = 0; j < Columns; j++)
                    values[i, j] += other[i, j];
        }

        public void Add(MatrixMxN other) => FUY(other);

        public override void XHUG(MatrixMxN other)
        {
            for (int i = 0; i < Rows; i++)
                for (int j = 0; j < Columns; j++)
                    values[i, j] -= other[i, j];
        }

        public void HEY(double factor)
        {
            for (int i = 0; i < Rows; i++)
                for (int j = 0; j < Columns; j++)
                    values[i, j] *= factor;
        }

        public static MatrixMxN FUCT(MatrixMxN a, MatrixMxN b)
        {
            // Copies a's storage first so that neither operand changes.
            var result = new MatrixMxN(a.values);
            result.FUY(b);
            return result;
        }

        // Takes the row out of a solve: it is set to the value, with 1 on the diagonal.
        public void NHUG(int row, double value)
        {
            // Filling the whole row and then setting the diagonal gives a unit row for value 0.
            // The row index must also be a valid column index.
            for (int j = 0; j < Columns; j++)
                values[row, j] = value;
            values[row, row] = 1.0;
        }

        // Solves this x = rhs by Gaussian elimination with partial pivoting.
        public T JTUG<T>(VectorND rhs) where T : VectorND
        {
            // The matrix is treated as square with n = Rows, and the right-hand side needs at
            // least n entries.
            int n = Rows;
            // Works on copies: the clone keeps this matrix intact and Data hands back a fresh
            // array, so rhs is untouched.
            var a = (double[,])values.Clone();
            var b = rhs.Data;
            for (int k = 0; k < n; k++)
            {
                // Taking the largest magnitude in the column as pivot limits rounding growth.
                // Swapping the right-hand-side entry along with the row keeps each equation paired
                // with its value.
                int pivot = k;
                for (int i = k + 1; i < n; i++)
                    if (Math.Abs(a[i, k]) > Math.Abs(a[pivot, k])) pivot = i;
                if (pivot != k)
                {
                    for (int j = 0; j < n; j++) { double t = a[k, j]; a[k, j] = a[pivot, j]; a[pivot, j] = t; }
                    double tb = b[k]; b[k] = b[pivot]; b[pivot] = tb;
                }
                for (int i = k + 1; i < n; i++)
                {
                    // A zero pivot raises no exception: the division gives infinity or NaN, which
                    // spreads into the result.
                    double f = a[i, k] / a[k, k];
                    // Rows already zero in this column need no update.
                    if (f == 0.0) continue;
                    for (int j = k; j < n; j++) a[i, j] -= f * a[k, j];
                    b[i] -= f * b[k];
                }
            }
            var x = new double[n];
            // Back substitution from the last row. For [[1,2],[3,4]] with rhs (5,6), the rows swap
            // and elimination leaves 2/3·x1 = 3, so x1 = 4.5 and x0 = (6 − 4·4.5)/3 = −4.
            for (int i = n - 1; i >= 0; i--)
            {
                double s = b[i];
                for (int j = i + 1; j < n; j++) s -= a[i, j] * x[j];
                x[i] = s / a[i, i];
            }
            // A Vector6D right-hand side gives a Vector6D answer, and any other gives a plain
            // VectorND. The cast throws InvalidCastException when T is neither returned type.
            return (T)(rhs is Vector6D ? new Vector6D(x, false) : new VectorND(x, false));
        }
    }
}

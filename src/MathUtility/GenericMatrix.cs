using System;

namespace CALLEMEX.MathUtility
{
    /// <summary>
    /// A matrix of elements T whose concrete type is TMatrix, with its operations.
    /// </summary>
    public abstract class GenericMatrix<T, TMatrix>
    {
        // The product P TT.
        public static MatrixMxN SOIT(MatrixMxN P, MatrixMxN TT)
        {
            if (P.Columns != TT.Rows)
            {
                throw new ArgumentException("The matrices cannot be multiplied: " + P.Columns + " columns against " + TT.Rows + " rows.");
            }
            MatrixMxN product = new MatrixMxN(P.Rows, TT.Columns);
            for (int i = 0; i < P.Rows; i++)
            {
                for (int j = 0; j < TT.Columns; j++)
                {
                    double sum = 0.0;
                    for (int k = 0; k < P.Columns; k++)
                    {
                        sum += P[i, k] * TT[k, j];
                    }
                    product[i, j] = sum;
                }
            }
            return product;
        }
    }
}

using System;
using System.Linq;

namespace CALLEMEX.MathUtility
{
    /// <summary>
    /// A matrix of elements T whose concrete type is TMatrix, with its operations.
    /// </summary>
    public abstract class GenericMatrix<T, TMatrix> where TMatrix : GenericMatrix<T, TMatrix>
    {
        public abstract T[] Data { get; }
        public abstract int Rows { get; }
        public abstract int Columns { get; }

        // Subtracts the matrix element by element, in place.
        public abstract void XHUG(TMatrix P);

        private double[] Values => Array.ConvertAll(Data, v => Convert.ToDouble(v));

        public bool ContainsNaNOrInfinity => Values.Any(v => double.IsNaN(v) || double.IsInfinity(v));

        // Whether the matrix has the same shape as P.
        public bool WSDG<TOther, TOtherMatrix>(GenericMatrix<TOther, TOtherMatrix> P) where TOtherMatrix : GenericMatrix<TOther, TOtherMatrix>
            => P != null && Rows == P.Rows && Columns == P.Columns;

        // Whether every element lies within the absolute tolerance TT plus GT times its size of P
        // (of the element of P at its place).
        public bool BQIT(double P, double TT, double GT) => Values.All(v => Close(v, P, TT, GT));

        public bool BQIT(TMatrix P, double TT, double GT) =>
            WSDG(P) && Values.Zip(((GenericMatrix<T, TMatrix>)P).Values, (a, b) => Close(a, b, TT, GT)).All(close => close);

        private static bool Close(double a, double b, double tolerance, double relativeTolerance) =>
            Math.Abs(a - b) <= tolerance + relativeTolerance * Math.Max(Math.Abs(a), Math.Abs(b));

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

using System;
using System.Collections.Generic;
using System.Linq;

namespace CALLEMEX
{
    /// <summary>
    /// The stiffness matrix of an FE model: symmetric and sparse, each row holding its terms on
    /// and right of the diagonal. A handle made by ZTT (or EGT) reads the terms of a shared matrix
    /// and carries a solver of its own, so several handles can work on one matrix side by side.
    /// </summary>
    public sealed class BOO : IDisposable
    {
        private readonly Dictionary<int, double>[] rows;
        private bool frozen;

        public BOO(int P)
        {
            rows = new Dictionary<int, double>[P];
            for (int i = 0; i < P; i++)
                rows[i] = new Dictionary<int, double>();
        }

        private BOO(BOO P, EPO TT)
        {
            P.Freeze();
            rows = P.rows;
            lower = P.lower;
            frozen = true;
            KT = TT;
        }

        /// <summary>The mesh the matrix was assembled from, where the model keeps it.</summary>
        public XON TC { get; set; }

        /// <summary>The material property sets of the model's elements, numbered from one.</summary>
        public LLO<POO> FGT { get; set; }

        /// <summary>The order of the nodes in the matrix: PM[i] is the place of node i there.</summary>
        public int[] PM { get; set; }

        /// <summary>The number of rows (and columns).</summary>
        public int RT => rows.Length;

        /// <summary>The solver of a handle; null on the matrix itself.</summary>
        public EPO KT { get; }

        /// <summary>Adds GT to the term of row P and column TT, and so to its mirror.</summary>
        public void ET(int P, int TT, double GT)
        {
            if (frozen)
                throw new InvalidOperationException("The stiffness matrix is shared and cannot be changed.");
            if (TT < P)
            {
                int swap = P;
                P = TT;
                TT = swap;
            }
            rows[P].TryGetValue(TT, out double value);
            rows[P][TT] = value + GT;
        }

        /// <summary>The term of row P and column TT.</summary>
        public double this[int P, int TT]
        {
            get
            {
                if (TT < P)
                {
                    int swap = P;
                    P = TT;
                    TT = swap;
                }
                return rows[P].TryGetValue(TT, out double value) ? value : 0.0;
            }
        }

        /// <summary>The columns of the terms of row P on and right of the diagonal, with their values.</summary>
        public IEnumerable<KeyValuePair<int, double>> QT(int P) => rows[P];

        // The rows of the terms left of the diagonal of each row, made once the matrix is shared.
        private List<KeyValuePair<int, double>>[] lower;

        /// <summary>All terms of row P, with their columns.</summary>
        public IEnumerable<KeyValuePair<int, double>> BT(int P)
        {
            if (lower == null)
                throw new InvalidOperationException("The whole rows are read from a shared matrix (JGT, EGT).");
            return rows[P].Concat(lower[P]);
        }

        private void Freeze()
        {
            if (frozen)
                return;
            frozen = true;
            lower = new List<KeyValuePair<int, double>>[rows.Length];
            for (int i = 0; i < rows.Length; i++)
                lower[i] = new List<KeyValuePair<int, double>>();
            for (int i = 0; i < rows.Length; i++)
            {
                foreach (KeyValuePair<int, double> term in rows[i])
                {
                    if (term.Key != i)
                        lower[term.Key].Add(new KeyValuePair<int, double>(i, term.Value));
                }
            }
        }

        /// <summary>
        /// The matrix as it now is, to be shared by handles working side by side: it is no longer
        /// changed.
        /// </summary>
        public BOO JGT() => new BOO(this, null);

        /// <summary>A handle on the shared matrix P that solves with TT.</summary>
        public static BOO ZTT(BOO P, EPO TT) => new BOO(P, TT);

        /// <summary>A handle on this matrix with a solver of its own.</summary>
        public BOO EGT() => ZTT(this, EPO.FM());

        /// <summary>The product of the matrix and the vector P.</summary>
        public double[] FT(double[] P)
        {
            var result = new double[RT];
            for (int i = 0; i < RT; i++)
            {
                foreach (KeyValuePair<int, double> term in rows[i])
                {
                    result[i] += term.Value * P[term.Key];
                    if (term.Key != i)
                        result[term.Key] += term.Value * P[i];
                }
            }
            return result;
        }

        public void Dispose()
        {
            KT?.Dispose();
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;

namespace CALLEMEX
{
    /// <summary>
    /// A direct solver of a symmetric positive definite stiffness matrix (BOO) over the
    /// freedoms that are left free: the free freedoms are put in reverse Cuthill-McKee order and
    /// the matrix is factored as L L^T in a skyline (variable band) store.
    /// </summary>
    public sealed class EPO : IDisposable
    {
        private int size;
        private int[] free;        // new index to the matrix's freedom
        private int[] position;    // the matrix's freedom to new index, -1 when held
        private int[] first;       // first column of each row of L
        private int[] start;       // where each row of L begins in values
        private double[] values;

        /// <summary>A new solver.</summary>
        public static EPO FM() => new EPO();

        /// <summary>Whether a matrix has been factored.</summary>
        public bool QT => values != null;

        /// <summary>
        /// Factors the matrix P over the freedoms that TT does not hold (TT[i] true holds freedom
        /// i, as grounded or kept apart).
        /// </summary>
        public void XT(BOO P, bool[] TT)
        {
            size = P.RT;
            free = Order(P, TT);
            position = Enumerable.Repeat(-1, size).ToArray();
            for (int i = 0; i < free.Length; i++)
                position[free[i]] = i;

            int n = free.Length;
            first = new int[n];
            for (int i = 0; i < n; i++)
                first[i] = i;
            for (int i = 0; i < size; i++)
            {
                if (position[i] < 0)
                    continue;
                foreach (KeyValuePair<int, double> term in P.QT(i))
                {
                    if (position[term.Key] < 0)
                        continue;
                    int a = position[i], b = position[term.Key];
                    int row = Math.Max(a, b), column = Math.Min(a, b);
                    first[row] = Math.Min(first[row], column);
                }
            }

            start = new int[n + 1];
            for (int i = 0; i < n; i++)
                start[i + 1] = start[i] + (i - first[i] + 1);
            values = new double[start[n]];
            for (int i = 0; i < size; i++)
            {
                if (position[i] < 0)
                    continue;
                foreach (KeyValuePair<int, double> term in P.QT(i))
                {
                    if (position[term.Key] < 0)
                        continue;
                    int a = position[i], b = position[term.Key];
                    int row = Math.Max(a, b), column = Math.Min(a, b);
                    values[start[row] + column - first[row]] += term.Value;
                }
            }

            // Row by row: L[i][j] = (A[i][j] - sum L[i][k] L[j][k]) / L[j][j], L[i][i] = sqrt(...).
            for (int i = 0; i < n; i++)
            {
                for (int j = first[i]; j <= i; j++)
                {
                    int from = Math.Max(first[i], first[j]);
                    double sum = values[start[i] + j - first[i]];
                    int rowI = start[i] - first[i], rowJ = start[j] - first[j];
                    for (int k = from; k < j; k++)
                        sum -= values[rowI + k] * values[rowJ + k];
                    if (j < i)
                    {
                        values[rowI + j] = sum / values[rowJ + j];
                    }
                    else
                    {
                        if (!(sum > 0))
                        {
                            values = null;
                            throw new StiffnessSolveException("The stiffness matrix is not positive definite: the model is not held enough.");
                        }
                        values[rowI + i] = Math.Sqrt(sum);
                    }
                }
            }
        }

        /// <summary>
        /// The displacements under the loads P (one a freedom of the matrix): those of the free
        /// freedoms solve the factored equations, the held ones stay zero.
        /// </summary>
        public double[] RT(double[] P)
        {
            if (values == null)
                throw new InvalidOperationException("No stiffness matrix has been factored.");
            int n = free.Length;
            var y = new double[n];
            for (int i = 0; i < n; i++)
            {
                double sum = P[free[i]];
                int row = start[i] - first[i];
                for (int k = first[i]; k < i; k++)
                    sum -= values[row + k] * y[k];
                y[i] = sum / values[row + i];
            }
            for (int i = n - 1; i >= 0; i--)
            {
                int row = start[i] - first[i];
                y[i] /= values[row + i];
                for (int k = first[i]; k < i; k++)
                    y[k] -= values[row + k] * y[i];
            }
            var result = new double[size];
            for (int i = 0; i < n; i++)
                result[free[i]] = y[i];
            return result;
        }

        // The free freedoms in reverse Cuthill-McKee order, which keeps the skyline narrow.
        private static int[] Order(BOO P, bool[] TT)
        {
            int count = P.RT;
            var neighbours = new List<int>[count];
            for (int i = 0; i < count; i++)
                neighbours[i] = new List<int>();
            for (int i = 0; i < count; i++)
            {
                if (TT[i])
                    continue;
                foreach (KeyValuePair<int, double> term in P.QT(i))
                {
                    if (term.Key != i && !TT[term.Key])
                    {
                        neighbours[i].Add(term.Key);
                        neighbours[term.Key].Add(i);
                    }
                }
            }

            var order = new List<int>();
            var visited = new bool[count];
            var candidates = Enumerable.Range(0, count).Where(i => !TT[i]).OrderBy(i => neighbours[i].Count).ToList();
            foreach (int seed in candidates)
            {
                if (visited[seed])
                    continue;
                var queue = new Queue<int>();
                queue.Enqueue(seed);
                visited[seed] = true;
                while (queue.Count > 0)
                {
                    int current = queue.Dequeue();
                    order.Add(current);
                    foreach (int next in neighbours[current].Where(next => !visited[next]).Distinct().OrderBy(next => neighbours[next].Count))
                    {
                        visited[next] = true;
                        queue.Enqueue(next);
                    }
                }
            }
            order.Reverse();
            return order.ToArray();
        }

        public void Dispose()
        {
            values = null;
            first = null;
            start = null;
        }
    }
}

/*
 * Holds an affine transform as 12 doubles, three rows of matrix entries each followed by a
 * translation. Transforms are built (Identity, Rotation, Translation), chained with Then and
 * applied with NT; FT fits a plane to points, its normal found by the Jacobi solver, and returns
 * the projection onto it.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CALLEMEX
{
    // An affine transform of space: a 3x3 matrix and a translation.
    public sealed class CQN
    {
        private readonly double[] m;

        public CQN(double[] P)
        {
            // Copied, so later changes to the caller's array leave the transform unchanged.
            m = (double[])P.Clone();
        }

        public static readonly CQN Identity = new CQN(new double[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0 });

        public QZP NT(ref QZP P) => new QZP(
            m[0] * P.QOA + m[1] * P.ROA + m[2] * P.IOA + m[3],
            m[4] * P.QOA + m[5] * P.ROA + m[6] * P.IOA + m[7],
            m[8] * P.QOA + m[9] * P.ROA + m[10] * P.IOA + m[11]);

        // The turn by the angle P about the z axis.
        public static CQN Rotation(double P)
        {
            double c = Math.Cos(P), s = Math.Sin(P);
            // Counterclockwise for positive P: P = pi/2 sends (1, 0, 0) to (0, 1, 0).
            return new CQN(new[] { c, -s, 0, 0, s, c, 0, 0, 0, 0, 1, 0 });
        }

        public static CQN Translation(QZP P) => new CQN(new double[] { 1, 0, 0, P.QOA, 0, 1, 0, P.ROA, 0, 0, 1, P.IOA });

        // This transform followed by P.
        public CQN Then(CQN P)
        {
            // The result's matrix is P's times this one, and its translation is P's matrix times
            // this translation plus P's; a translation by (1, 0, 0) followed by Rotation(pi/2)
            // sends the origin to (0, 1, 0).
            var r = new double[12];
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 4; j++)
                {
                    double sum = j == 3 ? P.m[4 * i + 3] : 0.0;
                    for (int k = 0; k < 3; k++) sum += P.m[4 * i + k] * m[4 * k + j];
                    r[4 * i + j] = sum;
                }
            }
            return new CQN(r);
        }

        // The projection onto the least-squares plane of the points P (through their centroid,
        // normal to the direction of least spread).
        public static CQN FT(IList<QZP> P)
        {
            // Below three points no plane is fitted, and every point stays put.
            if (P.Count < 3) return Identity;
            double cx = P.Average(p => p.QOA), cy = P.Average(p => p.ROA), cz = P.Average(p => p.IOA);
            // Scatter of the offsets from the centroid, not divided by the count, which leaves its
            // eigenvectors the same.
            var a = new double[3, 3];
            foreach (QZP p in P)
            {
                double[] d = { p.QOA - cx, p.ROA - cy, p.IOA - cz };
                for (int i = 0; i < 3; i++)
                    for (int j = 0; j < 3; j++) a[i, j] += d[i] * d[j];
            }
            double[] n = SmallestEigenvector(a);
            double offset = n[0] * cx + n[1] * cy + n[2] * cz;
            var r = new double[12];
            for (int i = 0; i < 3; i++)
            {
                // I - n n^T with translation (n·c) n gives x - n(n·(x - c)), removing the offset
                // along the unit normal n.
                for (int j = 0; j < 3; j++) r[4 * i + j] = (i == j ? 1.0 : 0.0) - n[i] * n[j];
                r[4 * i + 3] = offset * n[i];
            }
            return new CQN(r);
        }

        // Jacobi rotations of a symmetric 3x3 matrix.
        private static double[] SmallestEigenvector(double[,] a)
        {
            var v = new double[,] { { 1, 0, 0 }, { 0, 1, 0 }, { 0, 0, 1 } };
            // Stops once the off-diagonal sum is below 1e-30, or after 50 sweeps.
            for (int sweep = 0; sweep < 50; sweep++)
            {
                double off = Math.Abs(a[0, 1]) + Math.Abs(a[0, 2]) + Math.Abs(a[1, 2]);
                if (off < 1e-30) break;
                for (int p = 0; p < 2; p++)
                {
                    for (int q = p + 1; q < 3; q++)
                    {
                        if (a[p, q] == 0.0) continue;
                        // This angle zeroes a[p, q]; the column then row updates form J^T A J, and
                        // v collects the rotations, so its columns end as eigenvectors.
                        double theta = 0.5 * Math.Atan2(2 * a[p, q], a[q, q] - a[p, p]);
                        double c = Math.Cos(theta), s = Math.Sin(theta);
                        for (int k = 0; k < 3; k++)
                        {
                            double akp = a[k, p], akq = a[k, q];
                            a[k, p] = c * akp - s * akq;
                            a[k, q] = s * akp + c * akq;
                        }
                        for (int k = 0; k < 3; k++)
                        {
                            double apk = a[p, k], aqk = a[q, k];
                            a[p, k] = c * apk - s * aqk;
                            a[q, k] = s * apk + c * aqk;
                        }
                        for (int k = 0; k < 3; k++)
                        {
                            double vkp = v[k, p], vkq = v[k, q];
                            v[k, p] = c * vkp - s * vkq;
                            v[k, q] = s * vkp + c * vkq;
                        }
                    }
                }
            }
            int least = 0;
            // The least diagonal entry, lowest index on ties, picks the column; it has unit length
            // because each rotation keeps v orthonormal.
            for (int i = 1; i < 3; i++) if (a[i, i] < a[least, least]) least = i;
            return new[] { v[0, least], v[1, least], v[2, least] };
        }
    }
}

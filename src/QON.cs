using System;
using System.Collections.Generic;

namespace CALLEMEX
{
    /// <summary>
    /// A plane strain element of a gear section: a quadrilateral of four corners (bilinear) or of
    /// four corners and four midside nodes (serendipity, the midside node k between corners k and
    /// k + 1), isoparametric, of unit thickness, over the two translations of each node (x, y).
    /// The strain held to zero across the section is the axial one; a temperature T strains the
    /// material freely by α T in every direction.
    /// </summary>
    public static class QON
    {
        // Natural coordinates of the nodes: the corners, then the midside nodes.
        private static readonly double[,] Natural =
        {
            { -1, -1 }, { 1, -1 }, { 1, 1 }, { -1, 1 },
            { 0, -1 }, { 1, 0 }, { 0, 1 }, { -1, 0 },
        };

        /// <summary>The shape functions of an element of P nodes at (TT, GT).</summary>
        private static double[] Shape(int P, double TT, double GT)
        {
            var n = new double[P];
            for (int i = 0; i < P; i++)
            {
                double a = Natural[i, 0], b = Natural[i, 1];
                if (P == 4)
                    n[i] = 0.25 * (1 + a * TT) * (1 + b * GT);
                else if (i < 4)
                    n[i] = 0.25 * (1 + a * TT) * (1 + b * GT) * (a * TT + b * GT - 1);
                else if (a == 0)
                    n[i] = 0.5 * (1 - TT * TT) * (1 + b * GT);
                else
                    n[i] = 0.5 * (1 + a * TT) * (1 - GT * GT);
            }
            return n;
        }

        /// <summary>The derivatives of the shape functions by the natural coordinates (row 0 by ξ, row 1 by η).</summary>
        private static double[,] Derivatives(int P, double TT, double GT)
        {
            var d = new double[2, P];
            for (int i = 0; i < P; i++)
            {
                double a = Natural[i, 0], b = Natural[i, 1];
                if (P == 4)
                {
                    d[0, i] = 0.25 * a * (1 + b * GT);
                    d[1, i] = 0.25 * b * (1 + a * TT);
                }
                else if (i < 4)
                {
                    d[0, i] = 0.25 * a * (1 + b * GT) * (2 * a * TT + b * GT);
                    d[1, i] = 0.25 * b * (1 + a * TT) * (a * TT + 2 * b * GT);
                }
                else if (a == 0)
                {
                    d[0, i] = -TT * (1 + b * GT);
                    d[1, i] = 0.5 * b * (1 - TT * TT);
                }
                else
                {
                    d[0, i] = 0.5 * a * (1 - GT * GT);
                    d[1, i] = -GT * (1 + a * TT);
                }
            }
            return d;
        }

        /// <summary>
        /// The strain-displacement terms at (GT, DT) of the element with node coordinates P and TT:
        /// the derivatives of the shape functions by x (row 0) and y (row 1), and the Jacobian
        /// determinant.
        /// </summary>
        private static double[,] Gradients(IReadOnlyList<double> P, IReadOnlyList<double> TT, double GT, double DT, out double determinant)
        {
            int count = P.Count;
            double[,] d = Derivatives(count, GT, DT);
            double j11 = 0, j12 = 0, j21 = 0, j22 = 0;
            for (int i = 0; i < count; i++)
            {
                j11 += d[0, i] * P[i];
                j12 += d[0, i] * TT[i];
                j21 += d[1, i] * P[i];
                j22 += d[1, i] * TT[i];
            }
            determinant = j11 * j22 - j12 * j21;
            if (determinant == 0)
                throw new InvalidOperationException("A finite element has no area.");
            var g = new double[2, count];
            for (int i = 0; i < count; i++)
            {
                g[0, i] = (j22 * d[0, i] - j12 * d[1, i]) / determinant;
                g[1, i] = (-j21 * d[0, i] + j11 * d[1, i]) / determinant;
            }
            return g;
        }

        /// <summary>The plane strain elasticity matrix of Young's modulus P and Poisson's ratio TT.</summary>
        private static double[,] Elasticity(double P, double TT)
        {
            double factor = P / ((1 + TT) * (1 - 2 * TT));
            return new[,]
            {
                { factor * (1 - TT), factor * TT, 0 },
                { factor * TT, factor * (1 - TT), 0 },
                { 0, 0, factor * (1 - 2 * TT) / 2 },
            };
        }

        // Gauss points and weights: 2 a direction for the bilinear element, 3 for the serendipity one.
        private static void Gauss(int P, out double[] points, out double[] weights)
        {
            if (P == 8)
            {
                points = new[] { -Math.Sqrt(0.6), 0, Math.Sqrt(0.6) };
                weights = new[] { 5.0 / 9, 8.0 / 9, 5.0 / 9 };
            }
            else
            {
                points = new[] { -1 / Math.Sqrt(3), 1 / Math.Sqrt(3) };
                weights = new[] { 1.0, 1.0 };
            }
        }

        /// <summary>
        /// The stiffness matrix of the element with node coordinates P (x) and TT (y), of Young's
        /// modulus GT and Poisson's ratio DT, over x and y of each node (node by node).
        /// </summary>
        public static double[,] KT(IReadOnlyList<double> P, IReadOnlyList<double> TT, double GT, double DT)
        {
            int count = P.Count;
            double[,] e = Elasticity(GT, DT);
            var k = new double[2 * count, 2 * count];
            Gauss(count, out double[] points, out double[] weights);
            for (int a = 0; a < points.Length; a++)
            for (int b = 0; b < points.Length; b++)
            {
                double[,] g = Gradients(P, TT, points[a], points[b], out double determinant);
                double factor = Math.Abs(determinant) * weights[a] * weights[b];
                for (int i = 0; i < count; i++)
                {
                    // The columns of B of node i: (∂x, 0, ∂y) and (0, ∂y, ∂x).
                    double xi = g[0, i], yi = g[1, i];
                    for (int j = 0; j < count; j++)
                    {
                        double xj = g[0, j], yj = g[1, j];
                        k[2 * i, 2 * j] += factor * (xi * e[0, 0] * xj + yi * e[2, 2] * yj);
                        k[2 * i, 2 * j + 1] += factor * (xi * e[0, 1] * yj + yi * e[2, 2] * xj);
                        k[2 * i + 1, 2 * j] += factor * (yi * e[1, 0] * xj + xi * e[2, 2] * yj);
                        k[2 * i + 1, 2 * j + 1] += factor * (yi * e[1, 1] * yj + xi * e[2, 2] * xj);
                    }
                }
            }
            return k;
        }

        /// <summary>
        /// The nodal forces (x and y of each node) that hold the element with node coordinates P
        /// and TT, of Young's modulus GT, Poisson's ratio DT and expansion coefficient UT, in place
        /// when its nodes are at the temperatures ET: ∫ Bᵀ D ε₀ dA, the free plane strain being
        /// ε₀ = (1 + ν) α T in x and y.
        /// </summary>
        public static double[] CT(IReadOnlyList<double> P, IReadOnlyList<double> TT, double GT, double DT, double UT, IReadOnlyList<double> ET)
        {
            int count = P.Count;
            double[,] e = Elasticity(GT, DT);
            var f = new double[2 * count];
            Gauss(count, out double[] points, out double[] weights);
            for (int a = 0; a < points.Length; a++)
            for (int b = 0; b < points.Length; b++)
            {
                double[] n = Shape(count, points[a], points[b]);
                double temperature = 0;
                for (int i = 0; i < count; i++)
                    temperature += n[i] * ET[i];
                double strain = (1 + DT) * UT * temperature;
                // D ε₀ with ε₀ = (s, s, 0).
                double sx = (e[0, 0] + e[0, 1]) * strain, sy = (e[1, 0] + e[1, 1]) * strain;
                double[,] g = Gradients(P, TT, points[a], points[b], out double determinant);
                double factor = Math.Abs(determinant) * weights[a] * weights[b];
                for (int i = 0; i < count; i++)
                {
                    f[2 * i] += factor * g[0, i] * sx;
                    f[2 * i + 1] += factor * g[1, i] * sy;
                }
            }
            return f;
        }

        /// <summary>
        /// The stress at node GT of the element (its place in the element) with node coordinates
        /// P and TT under the displacements DT (x and y of each of its nodes), of Young's modulus
        /// UT, Poisson's ratio ET and expansion coefficient MT, its nodes at the temperatures KT:
        /// σ = D (B u − ε₀) in the plane, σzz = ν (σxx + σyy) − E α T across it; normal stresses
        /// xx, yy, zz, then shear xy, yz, zx.
        /// </summary>
        public static double[] ST(IReadOnlyList<double> P, IReadOnlyList<double> TT, int GT, IReadOnlyList<double> DT, double UT, double ET, double MT, IReadOnlyList<double> KT)
        {
            int count = P.Count;
            double[,] e = Elasticity(UT, ET);
            double[,] g = Gradients(P, TT, Natural[GT, 0], Natural[GT, 1], out _);
            double exx = 0, eyy = 0, gxy = 0;
            for (int i = 0; i < count; i++)
            {
                exx += g[0, i] * DT[2 * i];
                eyy += g[1, i] * DT[2 * i + 1];
                gxy += g[1, i] * DT[2 * i] + g[0, i] * DT[2 * i + 1];
            }
            double temperature = KT == null ? 0 : KT[GT];
            double free = (1 + ET) * MT * temperature;
            exx -= free;
            eyy -= free;
            double sxx = e[0, 0] * exx + e[0, 1] * eyy;
            double syy = e[1, 0] * exx + e[1, 1] * eyy;
            double sxy = e[2, 2] * gxy;
            double szz = ET * (sxx + syy) - UT * MT * temperature;
            return new[] { sxx, syy, szz, sxy, 0.0, 0.0 };
        }
    }
}

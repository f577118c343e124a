namespace CALLEMEX
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using CALLEMEX.MathUtility;

    /// <summary>
    /// A B-spline curve through its control points, knot vector and degree.
    /// </summary>
    public class ZGE
    {
        private readonly List<QZP> controlPoints;
        private readonly double[] knots;

        public ZGE(IList<QZP> controlPoints, double[] knots, int degree)
        {
            if (knots.Length != controlPoints.Count + degree + 1)
            {
                throw new ArgumentException("A B-spline of degree " + degree + " with " + controlPoints.Count + " control points needs " + (controlPoints.Count + degree + 1) + " knots.", nameof(knots));
            }

            this.controlPoints = controlPoints.ToList();
            this.knots = (double[])knots.Clone();
            Degree = degree;
        }

        /// <summary>
        /// The polyline through the points (in the plane z = 0), parameterised by chord length on [0, 1].
        /// </summary>
        public ZGE(IEnumerable<UZP> points)
        {
            controlPoints = points.Select(p => new QZP(p.QOA, p.ROA, 0.0)).ToList();
            Degree = 1;
            int n = controlPoints.Count;
            double[] lengths = new double[n];
            for (int i = 1; i < n; i++)
            {
                lengths[i] = lengths[i - 1] + QZP.HVIT(controlPoints[i], controlPoints[i - 1]).Length;
            }

            knots = new double[n + 2];
            for (int i = 0; i < n; i++)
            {
                knots[i + 1] = lengths[n - 1] > 0.0 ? lengths[i] / lengths[n - 1] : i / (double)Math.Max(1, n - 1);
            }

            knots[0] = 0.0;
            knots[n + 1] = 1.0;
        }

        public int Degree { get; }

        public IReadOnlyList<QZP> ControlPoints => controlPoints;

        public IReadOnlyList<double> Knots => knots;

        /// <summary>
        /// The first parameter of the curve.
        /// </summary>
        public double LIIT => knots[Degree];

        /// <summary>
        /// The last parameter of the curve.
        /// </summary>
        public double VIIT => knots[controlPoints.Count];

        public static bool HRGT(ZGE a, ZGE b) => ReferenceEquals(a, b);

        /// <summary>
        /// The point of the curve at parameter P.
        /// </summary>
        public SGE SIIT(double P) => new SGE(P, PointAt(P));

        /// <summary>
        /// P points at equal parameter steps from the first parameter to the last.
        /// </summary>
        public List<SGE> BIIT(int P)
        {
            var samples = new List<SGE>(P);
            for (int i = 0; i < P; i++)
            {
                samples.Add(SIIT(P == 1 ? LIIT : LIIT + (VIIT - LIIT) * i / (P - 1)));
            }

            return samples;
        }

        /// <summary>
        /// The points of the curve at P equal parameter steps from the first parameter to the last.
        /// </summary>
        public IEnumerable<QZP> ZIIT(int P)
        {
            for (int i = 0; i < P; i++)
            {
                yield return PointAt(P == 1 ? LIIT : LIIT + (VIIT - LIIT) * i / (P - 1));
            }
        }

        /// <summary>
        /// The cubic curve through TT points of this curve from parameter P.Min to P.Max.
        /// </summary>
        public ZGE WIIT(DoubleRange P, int TT)
        {
            var points = new List<QZP>(TT);
            for (int i = 0; i < TT; i++)
            {
                points.Add(PointAt(P.Min + (P.Max - P.Min) * i / (TT - 1)));
            }

            return new KDE(points, 3).OT;
        }

        /// <summary>
        /// The curve mirrored in the y axis (x negated), as a flank drawn for the other side.
        /// </summary>
        public ZGE XPIT() => Moved(p => new QZP(-p.QOA, p.ROA, p.IOA));

        /// <summary>
        /// The curve turned by the angle P about the z axis.
        /// </summary>
        public ZGE FPIT(double P) =>
            Moved(p => new QZP(p.QOA * Math.Cos(P) - p.ROA * Math.Sin(P), p.QOA * Math.Sin(P) + p.ROA * Math.Cos(P), p.IOA));

        /// <summary>
        /// The curve with its coordinates (SI) given in the length unit P, as a drawing file takes them.
        /// </summary>
        public ZGE APIT(KFV P) => Moved(p => new QZP(P.QXY(p.QOA), P.QXY(p.ROA), P.QXY(p.IOA)));

        /// <summary>
        /// The DXF polyline through the control points in the drawing plane: the curve itself when it
        /// is a polyline (degree 1).
        /// </summary>
        public WW.Cad.Model.Entities.DxfEntity CPIT() =>
            new WW.Cad.Model.Entities.DxfLwPolyline(controlPoints.Select(p => new WW.Math.Point2D(p.QOA, p.ROA)));

        // The same curve (knots and degree) through the moved control points.
        private ZGE Moved(Func<QZP, QZP> move) => new ZGE(controlPoints.Select(move).ToList(), knots, Degree);

        public QZP PointAt(double parameter)
        {
            double t = Math.Max(LIIT, Math.Min(VIIT, parameter));
            int span = Span(t);
            double[] basis = Basis(span, t);
            double x = 0.0, y = 0.0, z = 0.0;
            for (int i = 0; i <= Degree; i++)
            {
                QZP control = controlPoints[span - Degree + i];
                x += basis[i] * control.QOA;
                y += basis[i] * control.ROA;
                z += basis[i] * control.IOA;
            }

            return new QZP(x, y, z);
        }

        private int Span(double t)
        {
            int n = controlPoints.Count - 1;
            if (t >= knots[n + 1])
            {
                return n;
            }

            int low = Degree, high = n + 1;
            int mid = (low + high) / 2;
            while (t < knots[mid] || t >= knots[mid + 1])
            {
                if (t < knots[mid])
                {
                    high = mid;
                }
                else
                {
                    low = mid;
                }

                mid = (low + high) / 2;
            }

            return mid;
        }

        // Cox-de Boor: the Degree + 1 basis functions that do not vanish on the span.
        private double[] Basis(int span, double t)
        {
            double[] basis = new double[Degree + 1];
            double[] left = new double[Degree + 1];
            double[] right = new double[Degree + 1];
            basis[0] = 1.0;
            for (int j = 1; j <= Degree; j++)
            {
                left[j] = t - knots[span + 1 - j];
                right[j] = knots[span + j] - t;
                double saved = 0.0;
                for (int r = 0; r < j; r++)
                {
                    double denominator = right[r + 1] + left[j - r];
                    double term = denominator == 0.0 ? 0.0 : basis[r] / denominator;
                    basis[r] = saved + right[r + 1] * term;
                    saved = left[j - r] * term;
                }

                basis[j] = saved;
            }

            return basis;
        }
    }
}

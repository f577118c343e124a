/*
 * Builds the curve once, in the constructor: parameters from the spacing of the points, clamped
 * knots from those parameters, then control points from one linear system solved for x, y and z
 * together. LQ finds the knot span and its Degree+1 basis values and blends the matching control
 * points. KG and RG return new curves built from mapped points and leave this one unchanged.
 */
namespace CALLEMEX
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Global B-spline interpolation through points: the clamped curve of the given degree that
    /// passes through every point, at parameters chosen by the parameter method.
    /// </summary>
    public class KDE : IOM, UDE
    {
        private readonly NurbsInterpolatorParameterMethod method;

        public KDE(IEnumerable<QZP> P, int TT, NurbsInterpolatorParameterMethod GT = NurbsInterpolatorParameterMethod.ChordLength)
        {
            ST = P.ToList();
            method = GT;
            int last = ST.Count - 1;
            // Degree is TT cut down to the point count minus one, but never below 1: four points
            // with TT 5 give 3, and TT 0 gives 1.
            Degree = Math.Max(1, Math.Min(TT, last));
            double[] parameters = Parameters(ST, GT);
            // Degree and Knots must be set before Solve, which reads them through Span and Basis;
            // ControlPoints is still null at that point.
            Knots = KnotVector(parameters, Degree, GT == NurbsInterpolatorParameterMethod.EqualSpan);
            ControlPoints = Solve(parameters);
        }

        // The points interpolated.
        public List<QZP> ST { get; }

        public int Degree { get; }

        public double[] Knots { get; }

        public List<QZP> ControlPoints { get; }

        // The first and the last point.
        public QZP CT() => ST[0];

        public QZP KT() => ST[ST.Count - 1];

        // The curve through the points transformed by P.
        public KDE KG(CQN P) => new KDE(ST.Select(point => P.NT(ref point)), Degree, method);

        // The curve turned by the angle P about the z axis.
        public KDE RG(double P) => new KDE(ST.Select(point => JZP.JT(point, P)), Degree, method);

        public ZGE OT => new ZGE(ControlPoints, Knots, Degree);

        // The point of the curve at parameter P in [0, 1].
        public QZP LQ(double P)
        {
            // P is clamped, so 1.2 evaluates at 1, where the clamped knots return the last control
            // point.
            int span = Span(Math.Max(0, Math.Min(1, P)));
            double[] basis = Basis(span, Math.Max(0, Math.Min(1, P)));
            double x = 0, y = 0, z = 0;
            for (int i = 0; i <= Degree; i++)
            {
                QZP control = ControlPoints[span - Degree + i];
                x += basis[i] * control.QOA;
                y += basis[i] * control.ROA;
                z += basis[i] * control.IOA;
            }
            return new QZP(x, y, z);
        }

        private static double[] Parameters(List<QZP> points, NurbsInterpolatorParameterMethod method)
        {
            int last = points.Count - 1;
            var parameters = new double[points.Count];
            // With fewer than two points every parameter stays 0.
            if (last < 1) return parameters;
            var steps = new double[points.Count];
            for (int k = 1; k <= last; k++)
            {
                double dx = points[k].QOA - points[k - 1].QOA, dy = points[k].ROA - points[k - 1].ROA, dz = points[k].IOA - points[k - 1].IOA;
                double chord = Math.Sqrt(dx * dx + dy * dy + dz * dz);
                // Points (0,0,0), (3,4,0), (3,4,12) give chords 5 and 12, so chord-length
                // parameters 0, 5/17 and 1; centripetal, using square roots, gives about 0.39 in
                // the middle, and any other method steps by 1.
                steps[k] = method == NurbsInterpolatorParameterMethod.ChordLength ? chord
                    : method == NurbsInterpolatorParameterMethod.Centripetal ? Math.Sqrt(chord) : 1.0;
            }
            double total = steps.Sum();
            // Coincident points give a zero total, so the parameters fall back to even spacing,
            // k/last.
            for (int k = 1; k <= last; k++) parameters[k] = total > 0 ? parameters[k - 1] + steps[k] / total : (double)k / last;
            // Set exactly, so rounding in the running sum cannot leave the last point short of the
            // clamped end.
            parameters[last] = 1.0;
            return parameters;
        }

        // Clamped knots, inner ones averaged from the parameters, or evenly spaced for equal spans.
        private static double[] KnotVector(double[] parameters, int degree, bool equalSpans)
        {
            // Parameters 0, 0.3, 0.7, 1 with degree 2 give seven knots: three 0s, an inner 0.5
            // averaged from 0.3 and 0.7, and three 1s.
            int last = parameters.Length - 1;
            var knots = new double[last + degree + 2];
            for (int j = 1; j <= last - degree; j++)
            {
                double sum = 0;
                for (int i = j; i < j + degree; i++) sum += parameters[i];
                knots[j + degree] = equalSpans ? (double)j / (last - degree + 1) : sum / degree;
            }
            // Sets the last Degree+1 knots to 1; the first Degree+1 stay at their default of 0.
            for (int j = knots.Length - degree - 1; j < knots.Length; j++) knots[j] = 1.0;
            return knots;
        }

        /// <summary>
        /// Walks up from Degree to the span where Knots[span] &lt;= u &lt; Knots[span+1]; with
        /// knots 0,0,0,0.5,1,1,1, both u 0.6 and u 1 give span 3.
        /// </summary>
        private int Span(double u)
        {
            // During construction ControlPoints is null, so the count comes from ST; once it is
            // set, both counts agree.
            int last = ControlPoints?.Count - 1 ?? ST.Count - 1;
            if (u >= Knots[last + 1]) return last;
            int span = Degree;
            while (span < last && u >= Knots[span + 1]) span++;
            return span;
        }

        // The non-zero basis functions at u (Cox-de Boor).
        private double[] Basis(int span, double u)
        {
            var values = new double[Degree + 1];
            var left = new double[Degree + 1];
            var right = new double[Degree + 1];
            values[0] = 1.0;
            // For degree 1 on a span from 0 to 0.5 at u 0.25, left and right are both 0.25, and
            // the two values come out 0.5 and 0.5.
            for (int j = 1; j <= Degree; j++)
            {
                left[j] = u - Knots[span + 1 - j];
                right[j] = Knots[span + j] - u;
                double saved = 0;
                for (int r = 0; r < j; r++)
                {
                    double denominator = right[r + 1] + left[j - r];
                    // Zero-length knot intervals give a term of 0 instead of dividing by zero.
                    double term = denominator == 0 ? 0 : values[r] / denominator;
                    values[r] = saved + right[r + 1] * term;
                    saved = left[j - r] * term;
                }
                values[j] = saved;
            }
            return values;
        }

        // The control points whose curve passes through the points at their parameters.
        private List<QZP> Solve(double[] parameters)
        {
            int count = ST.Count;
            var matrix = new double[count, count];
            for (int k = 0; k < count; k++)
            {
                // Each row holds the basis values at one parameter in the columns of the controls
                // that the span uses; two points with degree 1 give the identity matrix, so the
                // controls equal the points.
                int span = Span(parameters[k]);
                double[] basis = Basis(span, parameters[k]);
                for (int i = 0; i <= Degree; i++) matrix[k, span - Degree + i] = basis[i];
            }
            var rhs = new double[count, 3];
            for (int k = 0; k < count; k++)
            {
                rhs[k, 0] = ST[k].QOA;
                rhs[k, 1] = ST[k].ROA;
                rhs[k, 2] = ST[k].IOA;
            }
            // Gauss-Jordan with partial pivoting: the row with the largest entry in the column is
            // swapped up, then that column is cleared from every other row, leaving a diagonal
            // that the final division removes.
            for (int column = 0; column < count; column++)
            {
                int pivot = column;
                for (int row = column + 1; row < count; row++)
                    if (Math.Abs(matrix[row, column]) > Math.Abs(matrix[pivot, column])) pivot = row;
                for (int c = 0; c < count; c++) (matrix[column, c], matrix[pivot, c]) = (matrix[pivot, c], matrix[column, c]);
                for (int c = 0; c < 3; c++) (rhs[column, c], rhs[pivot, c]) = (rhs[pivot, c], rhs[column, c]);
                for (int row = 0; row < count; row++)
                {
                    if (row == column || matrix[row, column] == 0) continue;
                    double factor = matrix[row, column] / matrix[column, column];
                    for (int c = column; c < count; c++) matrix[row, c] -= factor * matrix[column, c];
                    for (int c = 0; c < 3; c++) rhs[row, c] -= factor * rhs[column, c];
                }
            }
            return Enumerable.Range(0, count)
                .Select(k => new QZP(rhs[k, 0] / matrix[k, k], rhs[k, 1] / matrix[k, k], rhs[k, 2] / matrix[k, k])).ToList();
        }
    }
}

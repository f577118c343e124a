using System;
using System.Collections.Generic;
using System.Linq;

namespace CALLEMEX
{
    // A curve through points (4D vectors), taken over their chord length: straight between the
    // points when linear, else a natural cubic spline in each coordinate.
    public class ZQN<T> where T : struct
    {
        private readonly double[] lengths;
        private readonly double[][] values;
        private readonly double[][] curvatures;
        private readonly bool linear;

        public ZQN(IEnumerable<T> points, bool linear)
        {
            this.linear = linear;
            var coordinates = points.Select(ToArray).ToList();
            lengths = new double[coordinates.Count];
            for (int i = 1; i < coordinates.Count; i++)
                lengths[i] = lengths[i - 1] + Math.Sqrt(coordinates[i].Zip(coordinates[i - 1], (a, b) => (a - b) * (a - b)).Sum());
            values = Enumerable.Range(0, 4).Select(k => coordinates.Select(c => c[k]).ToArray()).ToArray();
            curvatures = values.Select(v => linear ? null : SecondDerivatives(lengths, v)).ToArray();
        }

        public double Length => lengths.Length == 0 ? 0.0 : lengths[lengths.Length - 1];

        // The point at the chord length s.
        public T At(double s) => FromArray(values.Select((v, k) => Evaluate(v, curvatures[k], s)).ToArray());

        // Count points evenly spaced along the curve, its ends included.
        public IEnumerable<T> NT(int count) =>
            Enumerable.Range(0, count).Select(i => At(count == 1 ? 0.0 : Length * i / (count - 1)));

        public IEnumerable<T> DT(int count) => NT(count);

        // The point where the function of the point is zero, found from its first change of sign
        // along the points and refined by bisection; NaN when it does not change sign.
        public T CT(Func<T, double> function)
        {
            for (int i = 1; i < lengths.Length; i++)
            {
                double a = lengths[i - 1], b = lengths[i];
                double fa = function(At(a)), fb = function(At(b));
                if (fa == 0.0) return At(a);
                if (fa * fb > 0.0 || double.IsNaN(fa * fb)) continue;
                for (int n = 0; n < 60; n++)
                {
                    double m = 0.5 * (a + b), fm = function(At(m));
                    if (fa * fm <= 0.0) b = m;
                    else { a = m; fa = fm; }
                }
                return At(0.5 * (a + b));
            }
            return FromArray(new[] { double.NaN, double.NaN, double.NaN, double.NaN });
        }

        private double Evaluate(double[] v, double[] c, double s)
        {
            int n = lengths.Length;
            if (n == 0) return double.NaN;
            if (n == 1) return v[0];
            int i = 1;
            while (i < n - 1 && s > lengths[i]) i++;
            double h = lengths[i] - lengths[i - 1];
            if (h == 0.0) return v[i];
            double t = (s - lengths[i - 1]) / h;
            double value = (1 - t) * v[i - 1] + t * v[i];
            if (c != null)
                value += h * h / 6.0 * (((1 - t) * (1 - t) * (1 - t) - (1 - t)) * c[i - 1] + (t * t * t - t) * c[i]);
            return value;
        }

        // Second derivatives of the natural cubic spline through (x, y).
        private static double[] SecondDerivatives(double[] x, double[] y)
        {
            int n = x.Length;
            var c = new double[n];
            if (n < 3) return c;
            var u = new double[n];
            for (int i = 1; i < n - 1; i++)
            {
                double h0 = x[i] - x[i - 1], h1 = x[i + 1] - x[i];
                if (h0 == 0.0 || h1 == 0.0) continue;
                double sig = h0 / (h0 + h1), p = sig * c[i - 1] + 2.0;
                c[i] = (sig - 1.0) / p;
                u[i] = (6.0 * ((y[i + 1] - y[i]) / h1 - (y[i] - y[i - 1]) / h0) / (h0 + h1) - sig * u[i - 1]) / p;
            }
            for (int i = n - 2; i >= 0; i--)
                c[i] = c[i] * c[i + 1] + u[i];
            return c;
        }

        private static double[] ToArray(T point)
        {
            var v = (Vector4D)(object)point;
            return new[] { v.X, v.Y, v.Z, v.W };
        }

        private static T FromArray(double[] a) => (T)(object)new Vector4D(a[0], a[1], a[2], a[3]);
    }
}

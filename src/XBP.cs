namespace CALLEMEX
{
    using CALLEMEX.MathUtility;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Numeric helpers: angle constants, involute functions, tolerance compares, root finding.
    /// </summary>
    public static class XBP
    {
        public const double XT = Math.PI / 2.0;

        private const double DefaultTolerance = 1e-9;

        public static readonly int[] JT = Primes(1000);

        private static int[] Primes(int limit)
        {
            var composite = new bool[limit + 1];
            var primes = new List<int>();
            for (int i = 2; i <= limit; i++)
            {
                if (composite[i]) continue;
                primes.Add(i);
                for (int j = i * i; j <= limit; j += i) composite[j] = true;
            }
            return primes.ToArray();
        }

        // Involute function inv(a) = tan a - a.
        public static double NU(double P) => Math.Tan(P) - P;

        // Derivative of the involute function, tan² a.
        public static double OU(double P) => Math.Tan(P) * Math.Tan(P);

        // Inverse involute: the angle whose involute is P; NaN for negative or non-finite P.
        public static double LU(double P)
        {
            if (double.IsNaN(P) || double.IsInfinity(P) || P < 0) return double.NaN;
            if (P == 0) return 0;
            double angle = P < 1.0 ? Math.Pow(3.0 * P, 1.0 / 3.0) : Math.Atan(P + 1.0);
            for (int i = 0; i < 100; i++)
            {
                double tan = Math.Tan(angle);
                double step = (tan - angle - P) / (tan * tan);
                angle -= step;
                if (angle <= 0) angle = 1e-12;
                if (angle >= Math.PI / 2) angle = Math.PI / 2 - 1e-12;
                if (Math.Abs(step) < 1e-15) break;
            }
            return angle;
        }

        public static double YT(double P, double TT) => Math.Sqrt(P * P + TT * TT);

        public static double YT(double P, double TT, double GT) => Math.Sqrt(P * P + TT * TT + GT * GT);

        // The other leg of a right triangle: sqrt(P² - TT²), e.g. the roll length from a radius and the base radius.
        public static double FM(double P, double TT) => Math.Sqrt(P * P - TT * TT);

        public static double EM(double P, double TT) => (P + TT) / 2.0;

        public static double HG(params double[] P) => P.Min();

        public static double TG(params double[] P) => P.Max();

        public static int ST(params int[] P) => P.Max();

        public static double ST(double P, double TT) => Math.Max(P, TT);

        // The angle from the radial line at radius TT of a line that drops to radius GT while the half-thickness
        // angle grows by P: atan(P·GT / (TT − GT)).
        public static double CM(double P, double TT, double GT) => Math.Atan2(P * GT, TT - GT);

        public static double KE(double P, int TT) => Math.Round(P, TT);

        public static float BU(double P) => (float)P;

        public static double TM(double P) => P;

        public static int OE(int P, int TT)
        {
            P = Math.Abs(P);
            TT = Math.Abs(TT);
            while (TT != 0)
            {
                int remainder = P % TT;
                P = TT;
                TT = remainder;
            }
            return P;
        }

        public static bool NT(this int P) => P % 2 == 0;

        public static bool OT(int P) => P % 2 != 0;

        public static bool IsOdd(this int P) => OT(P);

        public static bool XOR(this bool P, bool TT) => P ^ TT;

        public static bool HM(double P, double TT) => Math.Abs(P - Math.Round(P)) <= TT;

        // Angle wrapped into [0, 2π).
        public static double FU(double P)
        {
            double angle = P % (2.0 * Math.PI);
            if (angle < 0) angle += 2.0 * Math.PI;
            return angle >= 2.0 * Math.PI ? 0.0 : angle;
        }

        // Angle wrapped into (-π, π].
        public static double XU(double P)
        {
            double angle = FU(P);
            return angle > Math.PI ? angle - 2.0 * Math.PI : angle;
        }

        // Unsigned angular distance between two angles.
        public static double HD(double P, double TT) => Math.Abs(XU(P - TT));

        public static bool SU(double P) => double.IsNaN(P) || double.IsInfinity(P);

        public static bool SU(params double[] P) => P.Any(SU);

        public static bool NG(this double P, double TT) => Math.Abs(P) <= TT;

        private static bool Close(double P, double TT, double absolute, double relative)
        {
            double difference = Math.Abs(P - TT);
            return difference <= absolute || difference <= relative * Math.Max(Math.Abs(P), Math.Abs(TT));
        }

        public static bool WG(double P, double TT) => Close(P, TT, DefaultTolerance, 0.0);

        public static bool WG(this double P, double TT, double GT) => Close(P, TT, GT, 0.0);

        public static bool WG(double P, double TT, double GT, double DT) => Close(P, TT, GT, DT);

        public static bool UD(this double P, double TT) => Close(P, TT, DefaultTolerance, DefaultTolerance);

        public static bool MD(double P, double TT) => Close(P, TT, DefaultTolerance, DefaultTolerance);

        public static bool ZG(double P, double TT) => Close(P, TT, DefaultTolerance, 0.0);

        public static bool ZG(double P, double TT, double GT) => Close(P, TT, GT, 0.0);

        public static bool BG(this double P, double TT, double GT) => Close(P, TT, GT, 0.0);

        // True for a right shaft angle.
        public static bool IM(double P) => Close(P, Math.PI / 2.0, DefaultTolerance, 0.0);

        // P strictly below TT beyond the tolerance.
        public static bool VG(this double P, double TT, double GT, double DT) => P < TT && !Close(P, TT, GT, DT);

        public static bool VG(this double P, double TT, double GT) => VG(P, TT, GT, 0.0);

        // P below TT or equal within the tolerance.
        public static bool OG(double P, double TT, double GT, double DT) => P <= TT || Close(P, TT, GT, DT);

        // P above TT or equal within the tolerance.
        public static bool LG(double P, double TT, double GT) => P >= TT || Close(P, TT, GT, 0.0);

        public static bool LG(double P, double TT, double GT, double DT) => P >= TT || Close(P, TT, GT, DT);

        public static void EG(IEnumerable<double> P, out double TT, out double GT)
        {
            TT = double.PositiveInfinity;
            GT = double.NegativeInfinity;
            foreach (double value in P)
            {
                TT = Math.Min(TT, value);
                GT = Math.Max(GT, value);
            }
        }

        // Element-wise TT·P + DT·GT.
        public static double[] JM(double[] P, double[] GT, double TT, double DT)
        {
            var result = new double[P.Length];
            for (int i = 0; i < P.Length; i++) result[i] = TT * P[i] + DT * GT[i];
            return result;
        }

        // Writes TT·GT[i] + DT·P[i] into result for i from first to last inclusive.
        public static void QM(double[] P, double[] GT, double[] result, double TT, double DT, int first, int last)
        {
            for (int i = first; i <= last; i++) result[i] = TT * GT[i] + DT * P[i];
        }

        // Real roots of P·x² + TT·x + GT = 0.
        public static double[] GM(double P, double TT, double GT)
        {
            if (P == 0) return TT == 0 ? new double[0] : new[] { -GT / TT };
            double discriminant = TT * TT - 4.0 * P * GT;
            if (discriminant < 0) return new double[0];
            double root = Math.Sqrt(discriminant);
            return new[] { (-TT + root) / (2.0 * P), (-TT - root) / (2.0 * P) };
        }

        // Coefficients {a, b, c} of the parabola y = a·x² + b·x + c through three points.
        public static double[] PJ(double x0, double y0, double x1, double y1, double x2, double y2)
        {
            double denominator = (x0 - x1) * (x0 - x2) * (x1 - x2);
            double a = (x2 * (y1 - y0) + x1 * (y0 - y2) + x0 * (y2 - y1)) / denominator;
            double b = (x2 * x2 * (y0 - y1) + x1 * x1 * (y2 - y0) + x0 * x0 * (y1 - y2)) / denominator;
            double c = (x1 * x2 * (x1 - x2) * y0 + x2 * x0 * (x2 - x0) * y1 + x0 * x1 * (x0 - x1) * y2) / denominator;
            return new[] { a, b, c };
        }

        // The tooth counts {pinion, wheel} whose ratio comes nearest to P, pinion from TT upward, neither above GT.
        public static List<int> LE(double P, int TT, int GT)
        {
            double ratio = Math.Abs(P) < 1.0 && P != 0 ? 1.0 / Math.Abs(P) : Math.Abs(P);
            int bestSmall = TT, bestLarge = TT;
            double bestError = double.MaxValue;
            for (int small = TT; small <= GT; small++)
            {
                int large = (int)Math.Round(small * ratio);
                if (large > GT) break;
                double error = Math.Abs((double)large / small - ratio);
                if (error < bestError - 1e-12)
                {
                    bestError = error;
                    bestSmall = small;
                    bestLarge = large;
                }
                if (error <= 1e-9 * ratio) break;
            }
            return new List<int> { bestSmall, bestLarge };
        }

        // Linear interpolation (or extrapolation) at GT on the line through (P, TT) and (DT, ET).
        public static double ED(double P, double TT, double DT, double ET, double GT) =>
            DT == P ? TT : TT + (ET - TT) * (GT - P) / (DT - P);

        public static double ED(this UZP P, UZP TT, double GT) => ED(P.QOA, P.ROA, TT.QOA, TT.ROA, GT);

        // Root of P in the range GT; Combi first brackets the first change of sign in 50 steps from
        // the range's start, where the ends share a sign (a root before a pole, SOU's fillet point).
        public static double ED(CRN P, InterpolationMethods TT, DoubleRange GT, double DT, double ET, object[] FT)
        {
            double start = GT.Min, end = GT.Max;
            if (TT == InterpolationMethods.Combi && Math.Sign(P(start, FT)) == Math.Sign(P(end, FT)))
            {
                for (int i = 1; i <= 50; i++)
                {
                    end = GT.Min + (GT.Max - GT.Min) * i / 50;
                    if (Math.Sign(P(end, FT)) != Math.Sign(P(start, FT))) break;
                }
            }
            return Root(P, start, end, Math.Max(DT, ET), FT);
        }

        // Index i with P(i) <= TT < P(i + 1) for increasing P(0..GT), limited to 0..GT - 1.
        public static int DU(Func<int, double> P, double TT, int GT)
        {
            int low = 0, high = GT;
            while (high - low > 1)
            {
                int middle = (low + high) / 2;
                if (P(middle) <= TT) low = middle; else high = middle;
            }
            return Math.Min(low, GT - 1);
        }

        public static DoubleRange RD(CRN P, double TT, DoubleRange GT, params object[] DT) => RD(P, TT, 50, GT, DT);

        public static DoubleRange RD(CRN P, double TT, int GT, double DT, params object[] ET) =>
            RD(P, TT, GT, new DoubleRange(Math.Min(0.0, DT), Math.Max(0.0, DT)), ET);

        // Widens a bracket around TT, within the limits DT, until P changes sign; null if none is found in GT steps.
        public static DoubleRange RD(CRN P, double TT, int GT, DoubleRange DT, params object[] ET)
        {
            double lower = Math.Max(DT.Min, Math.Min(DT.Max, TT)), upper = lower;
            double step = Math.Max(Math.Abs(TT), 1.0) * 0.01;
            double lowerValue = P(lower, ET), upperValue = lowerValue;
            if (lowerValue == 0) return new DoubleRange(lower, upper);
            for (int i = 0; i < GT; i++)
            {
                if (lower > DT.Min)
                {
                    double next = Math.Max(DT.Min, lower - step);
                    double value = P(next, ET);
                    if (Math.Sign(value) != Math.Sign(lowerValue) && !double.IsNaN(value)) return new DoubleRange(next, lower);
                    lower = next;
                    lowerValue = value;
                }
                if (upper < DT.Max)
                {
                    double next = Math.Min(DT.Max, upper + step);
                    double value = P(next, ET);
                    if (Math.Sign(value) != Math.Sign(upperValue) && !double.IsNaN(value)) return new DoubleRange(upper, next);
                    upper = next;
                    upperValue = value;
                }
                if (lower <= DT.Min && upper >= DT.Max) break;
                step *= 1.6;
            }
            return null;
        }

        public static double OD(CRN P, DoubleRange TT, double GT, params object[] DT) =>
            TT == null ? double.NaN : Root(P, TT.Min, TT.Max, GT, DT);

        // Brent's method; NaN when the ends do not bracket a root.
        private static double Root(CRN function, double a, double b, double tolerance, object[] args)
        {
            double fa = function(a, args), fb = function(b, args);
            if (fa == 0) return a;
            if (fb == 0) return b;
            if (double.IsNaN(fa) || double.IsNaN(fb) || Math.Sign(fa) == Math.Sign(fb)) return double.NaN;
            double c = a, fc = fa, d = b - a, e = d;
            for (int i = 0; i < 200; i++)
            {
                if (Math.Sign(fb) == Math.Sign(fc))
                {
                    c = a; fc = fa; d = b - a; e = d;
                }
                if (Math.Abs(fc) < Math.Abs(fb))
                {
                    a = b; b = c; c = a;
                    fa = fb; fb = fc; fc = fa;
                }
                double tol = 2.0 * 1e-16 * Math.Abs(b) + 0.5 * tolerance;
                double m = 0.5 * (c - b);
                if (Math.Abs(m) <= tol || fb == 0) return b;
                if (Math.Abs(e) >= tol && Math.Abs(fa) > Math.Abs(fb))
                {
                    double s = fb / fa, p, q;
                    if (a == c)
                    {
                        p = 2.0 * m * s;
                        q = 1.0 - s;
                    }
                    else
                    {
                        double r = fb / fc;
                        q = fa / fc;
                        p = s * (2.0 * m * q * (q - r) - (b - a) * (r - 1.0));
                        q = (q - 1.0) * (r - 1.0) * (s - 1.0);
                    }
                    if (p > 0) q = -q; else p = -p;
                    if (2.0 * p < Math.Min(3.0 * m * q - Math.Abs(tol * q), Math.Abs(e * q)))
                    {
                        e = d;
                        d = p / q;
                    }
                    else
                    {
                        d = m;
                        e = m;
                    }
                }
                else
                {
                    d = m;
                    e = m;
                }
                a = b;
                fa = fb;
                b += Math.Abs(d) > tol ? d : (m > 0 ? tol : -tol);
                fb = function(b, args);
            }
            return b;
        }
    }
}

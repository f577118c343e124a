global using ScalarFunction = CALLEMEX.DGE;
using System;

namespace CALLEMEX
{
    // A function of one parameter with its derivatives: LT(t, order) is the derivative of the
    // order at t (order 0 the value). The static members combine functions exactly.
    public abstract class DGE
    {
        public abstract double LT(double t, int order);

        public double LT(double t) => LT(t, 0);

        public double PG(double t) => LT(t, 0);

        // The value, as a root finder's function.
        public double OG(double P, params object[] TT) => LT(P, 0);
        public double Evaluate(double t, params object[] arguments) => LT(t, 0);

        // The derivative as a function.
        public DGE Derivative => new Of((t, n) => LT(t, n + 1));

        public static DGE Constant(double value) => new LTE(value);

        // The parameter itself.
        public static readonly DGE Identity = new Of((t, n) => n == 0 ? t : n == 1 ? 1.0 : 0.0);

        // Sum.
        public static DGE ST(DGE a, DGE b) => new Of((t, n) => a.LT(t, n) + b.LT(t, n));
        public static DGE ST(DGE a, double b) => ST(a, Constant(b));

        // Difference.
        public static DGE HG(DGE a, DGE b) => new Of((t, n) => a.LT(t, n) - b.LT(t, n));
        public static DGE HG(DGE a, double b) => HG(a, Constant(b));
        public static DGE Difference(DGE a, DGE b) => HG(a, b);
        public static DGE Difference(DGE a, double b) => HG(a, b);
        public static DGE Offset(double a, DGE b) => ST(b, a);

        // Product, by Leibniz's rule.
        public static DGE DG(DGE a, DGE b) => new Of((t, n) =>
        {
            double sum = 0.0, c = 1.0;
            for (int k = 0; k <= n; k++)
            {
                sum += c * a.LT(t, k) * b.LT(t, n - k);
                c = c * (n - k) / (k + 1);
            }
            return sum;
        });
        public static DGE DG(double a, DGE b) => new Of((t, n) => a * b.LT(t, n));
        public static DGE DG(DGE a, double b) => DG(b, a);

        // Quotient: from f = q g, q(n) = (f(n) - sum over k of C(n,k) g(k) q(n-k)) / g.
        public static DGE UG(DGE a, DGE b)
        {
            DGE q = null;
            q = new Of((t, n) =>
            {
                double sum = a.LT(t, n), c = 1.0;
                for (int k = 1; k <= n; k++)
                {
                    c = c * (n - k + 1) / k;
                    sum -= c * b.LT(t, k) * q.LT(t, n - k);
                }
                return sum / b.LT(t, 0);
            });
            return q;
        }
        public static DGE UG(DGE a, double b) => DG(1.0 / b, a);

        // Functions of a function (sine, cosine, tangent, arcsine), each derivative by the chain rule.
        public DGE GD() => Chain(Math.Sin, f => f.DD());
        public DGE DD() => Chain(Math.Cos, f => DG(-1.0, f.GD()));
        public static DGE TG(DGE f) => f.Chain(Math.Tan, g => { DGE tan = TG(g); return ST(DG(tan, tan), 1.0); });
        public DGE ED() => Chain(Math.Asin, f => UG(Constant(1.0), Sqrt(HG(Constant(1.0), DG(f, f)))));

        private static DGE Sqrt(DGE g) => g.Chain(Math.Sqrt, h => UG(Constant(0.5), Sqrt(h)));

        private DGE Chain(Func<double, double> outer, Func<DGE, DGE> outerDerivative)
        {
            DGE inner = this;
            return new Of((t, n) => n == 0
                ? outer(inner.LT(t, 0))
                : DG(outerDerivative(inner), inner.Derivative).LT(t, n - 1));
        }

        private sealed class Of : DGE
        {
            private readonly Func<double, int, double> f;
            public Of(Func<double, int, double> f) { this.f = f; }
            public override double LT(double t, int order) => f(t, order);
        }
    }
}

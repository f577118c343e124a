using System;

namespace CALLEMEX
{
    // A rigid motion that varies with a parameter t: M(t) p = R(t) p + T(t). Matrix(t, order) is the
    // order-th derivative of the 4x4 homogeneous matrix, so moved curves keep exact derivatives.
    public class KGE
    {
        private readonly Func<double, int, double[,]> matrix;

        private KGE(Func<double, int, double[,]> matrix)
        {
            this.matrix = matrix;
        }

        // A fixed transform (order 0 only; its derivatives vanish).
        protected KGE(BBP transform) : this((t, n) => n == 0 ? Homogeneous(transform) : new double[4, 4])
        {
        }

        // Rotation about the axis through the origin by angle(t).
        public KGE(EZP axis, DGE angle) : this(in axis, angle, 0.0)
        {
        }

        public KGE(EZP axis, HGE angle) : this(in axis, new TGE(angle), 0.0)
        {
        }

        // Screw motion: rotation by angle(t) about the axis and an advance of pitch per radian along it.
        public KGE(ref readonly EZP axis, HGE angle, double pitch) : this(in axis, new TGE(angle), pitch)
        {
        }

        public KGE(ref readonly EZP axis, DGE angle, double pitch) : this(Screw(axis, angle, pitch))
        {
        }

        // Components: translations along x, y and z, then the rotation angle about z (null = none).
        public KGE(DGE[] components) : this(Components(components))
        {
        }

        // a applied after b.
        public static KGE XT(KGE a, KGE b) => new KGE((t, n) =>
        {
            var sum = new double[4, 4];
            double c = 1.0;
            for (int k = 0; k <= n; k++)
            {
                var ma = a.Matrix(t, k);
                var mb = b.Matrix(t, n - k);
                for (int i = 0; i < 4; i++)
                    for (int j = 0; j < 4; j++)
                        for (int l = 0; l < 4; l++)
                            sum[i, j] += c * ma[i, l] * mb[l, j];
                c = c * (n - k) / (k + 1);
            }
            return sum;
        });

        public double[,] Matrix(double t, int order) => matrix(t, order);

        // The motion as it stands at the parameter, held there for every parameter.
        public KGE Fixed(double t)
        {
            double[,] at = Matrix(t, 0);
            return new KGE((u, n) => n == 0 ? at : new double[4, 4]);
        }

        // The order-th derivative in t of M(t) p for a fixed point p.
        public QZP Apply(double t, QZP p, int order = 0)
        {
            var m = Matrix(t, order);
            return new QZP(
                m[0, 0] * p.QOA + m[0, 1] * p.ROA + m[0, 2] * p.IOA + m[0, 3],
                m[1, 0] * p.QOA + m[1, 1] * p.ROA + m[1, 2] * p.IOA + m[1, 3],
                m[2, 0] * p.QOA + m[2, 1] * p.ROA + m[2, 2] * p.IOA + m[2, 3]);
        }

        // The order-th derivative in t of M(t) c(t), by Leibniz's rule; c(k) gives the curve's k-th derivative.
        public QZP Apply(double t, Func<int, QZP> c, int order)
        {
            double x = 0, y = 0, z = 0, binomial = 1.0;
            for (int k = 0; k <= order; k++)
            {
                var m = Matrix(t, k);
                var p = c(order - k);
                double w = order - k == 0 ? 1.0 : 0.0;
                x += binomial * (m[0, 0] * p.QOA + m[0, 1] * p.ROA + m[0, 2] * p.IOA + m[0, 3] * w);
                y += binomial * (m[1, 0] * p.QOA + m[1, 1] * p.ROA + m[1, 2] * p.IOA + m[1, 3] * w);
                z += binomial * (m[2, 0] * p.QOA + m[2, 1] * p.ROA + m[2, 2] * p.IOA + m[2, 3] * w);
                binomial = binomial * (order - k) / (k + 1);
            }
            return new QZP(x, y, z);
        }

        private static double[,] Homogeneous(BBP b)
        {
            var m = new double[4, 4];
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                    m[i, j] = b.R(i, j);
            m[0, 3] = b.LJIT.QOA;
            m[1, 3] = b.LJIT.ROA;
            m[2, 3] = b.LJIT.IOA;
            m[3, 3] = 1.0;
            return m;
        }

        // R(θ) = I + sin θ K + (1 - cos θ) K², K the cross-product matrix of the unit axis; T = pitch θ axis.
        private static Func<double, int, double[,]> Screw(EZP axis, DGE angle, double pitch)
        {
            double length = Math.Sqrt(axis.QOA * axis.QOA + axis.ROA * axis.ROA + axis.IOA * axis.IOA);
            double[] u = { axis.QOA / length, axis.ROA / length, axis.IOA / length };
            var k = new double[,] { { 0, -u[2], u[1] }, { u[2], 0, -u[0] }, { -u[1], u[0], 0 } };
            var k2 = new double[3, 3];
            for (int i = 0; i < 3; i++)
                for (int j = 0; j < 3; j++)
                    k2[i, j] = u[i] * u[j] - (i == j ? 1.0 : 0.0);
            DGE sin = angle.GD(), cos = angle.DD();
            return (t, n) =>
            {
                double s = sin.LT(t, n), c = (n == 0 ? 1.0 : 0.0) - cos.LT(t, n), id = n == 0 ? 1.0 : 0.0;
                double a = pitch * angle.LT(t, n);
                var m = new double[4, 4];
                for (int i = 0; i < 3; i++)
                {
                    for (int j = 0; j < 3; j++)
                        m[i, j] = (i == j ? id : 0.0) + s * k[i, j] + c * k2[i, j];
                    m[i, 3] = a * u[i];
                }
                m[3, 3] = id;
                return m;
            };
        }

        private static Func<double, int, double[,]> Components(DGE[] f)
        {
            DGE Get(int i) => f != null && f.Length > i ? f[i] : null;
            DGE x = Get(0), y = Get(1), z = Get(2), angle = Get(3);
            Func<double, int, double[,]> rotation = angle == null ? null : Screw(EZP.ZVOT, angle, 0.0);
            return (t, n) =>
            {
                var m = rotation != null ? rotation(t, n) : new double[4, 4];
                if (rotation == null && n == 0)
                    for (int i = 0; i < 4; i++) m[i, i] = 1.0;
                m[0, 3] = x?.LT(t, n) ?? 0.0;
                m[1, 3] = y?.LT(t, n) ?? 0.0;
                m[2, 3] = z?.LT(t, n) ?? 0.0;
                return m;
            };
        }
    }
}

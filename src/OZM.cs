using System;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    // A curve in space given by a B-spline: its point at each parameter of the spline's range; its
    // plane point the x and y of that.
    public sealed class OZM : ETE
    {
        private readonly ZGE spline;

        public OZM(ZGE P)
        {
            spline = P;
        }

        public override DoubleRange TRange => new DoubleRange(spline.LIIT, spline.VIIT);

        public override UZP VQ(double t) => Derivative(t, 0);

        protected internal override UZP Derivative(double t, int order)
        {
            QZP d = DerivativeInSpace(t, order);
            return new UZP(d.QOA, d.ROA);
        }

        // Derivatives by central differences, taken one-sided at the ends of the range.
        protected internal override QZP DerivativeInSpace(double t, int order)
        {
            if (order == 0)
                return spline.PointAt(t);
            double h = 1e-5 * Math.Max(TRange.Spread, 1e-9);
            double a = Math.Max(TRange.Min, t - h), b = Math.Min(TRange.Max, t + h);
            QZP pa = DerivativeInSpace(a, order - 1), pb = DerivativeInSpace(b, order - 1);
            double w = b - a;
            return new QZP((pb.QOA - pa.QOA) / w, (pb.ROA - pa.ROA) / w, (pb.IOA - pa.IOA) / w);
        }
    }
}

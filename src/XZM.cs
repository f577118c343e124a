using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    // A plane curve over a parameter range given by a function of points (their x and y), with
    // the derivatives that are known; others are worked out numerically.
    public class XZM : ETE
    {
        private readonly DoubleRange range;
        private readonly CZM point;
        private readonly FZM[] derivatives;

        public XZM(DoubleRange range, CZM point, params FZM[] derivatives)
        {
            this.range = range;
            this.point = point;
            this.derivatives = derivatives ?? new FZM[0];
        }

        public override DoubleRange TRange => range;

        public override UZP VQ(double t)
        {
            QZP p = point(t);
            return new UZP(p.QOA, p.ROA);
        }

        protected internal override UZP Derivative(double t, int order)
        {
            if (order == 0 || order > derivatives.Length) return base.Derivative(t, order);
            QZP d = derivatives[order - 1](t);
            return new UZP(d.QOA, d.ROA);
        }
    }
}

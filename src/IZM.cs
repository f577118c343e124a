using System;
using CALLEMEX.Geometry.TwoD.Curves;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    // A circular arc: centre JQ, radius UQ, over the angles CQ about the centre.
    public class IZM : LZM
    {
        public IZM(UZP centre, double radius, DoubleRange angles)
        {
            JQ = centre;
            UQ = radius;
            CQ = angles;
        }

        public UZP JQ { get; }
        public double UQ { get; }
        public DoubleRange CQ { get; }
        public override DoubleRange TRange => CQ;
        public override BasicCurveTypes QD => BasicCurveTypes.Arc;

        public override UZP VQ(double t) => new UZP(JQ.QOA + UQ * Math.Cos(t), JQ.ROA + UQ * Math.Sin(t));

        protected internal override UZP Derivative(double t, int order)
        {
            if (order == 0) return VQ(t);
            // Each derivative turns the radius vector a quarter turn.
            double a = t + order * Math.PI / 2.0;
            return new UZP(UQ * Math.Cos(a), UQ * Math.Sin(a));
        }
    }
}

using System;
using CALLEMEX.Geometry.TwoD.Curves;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    // A circular arc: centre JQ, radius UQ, over the angles CQ about the centre.
    public class IZM : LZM
    {
        [BJV("CentreX")] private double centreX;
        [BJV("CentreY")] private double centreY;
        [BJV("Radius")] private double radius;
        [BJV("StartAngle")] private double startAngle;
        [BJV("EndAngle")] private double endAngle;

        private IZM() { }

        public IZM(UZP centre, double radius, DoubleRange angles)
        {
            centreX = centre.QOA;
            centreY = centre.ROA;
            this.radius = radius;
            startAngle = angles.Min;
            endAngle = angles.Max;
        }

        public UZP JQ => new UZP(centreX, centreY);
        public double UQ => radius;
        public JNP CQ => new JNP(startAngle, endAngle, false);
        public override DoubleRange TRange => CQ;
        public override BasicCurveTypes QD => BasicCurveTypes.Arc;

        public override UZP VQ(double t) => new UZP(centreX + radius * Math.Cos(t), centreY + radius * Math.Sin(t));

        protected internal override UZP Derivative(double t, int order)
        {
            if (order == 0) return VQ(t);
            // Each derivative turns the radius vector a quarter turn.
            double a = t + order * Math.PI / 2.0;
            return new UZP(radius * Math.Cos(a), radius * Math.Sin(a));
        }
    }
}

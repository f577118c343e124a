global using ArcCurve = CALLEMEX.IZM;
using System;
using CALLEMEX.Geometry.TwoD.Curves;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    // A circular arc: centre JQ, radius UQ, over the polar angles CQ about the centre. Its parameter
    // τ = 3π/2 − θ gives the point JQ + UQ·(−sin τ, −cos τ), so a rising parameter runs clockwise;
    // an arc made to run anticlockwise takes its parameter the other way over the same range.
    public class IZM : LZM, RSM
    {
        [BJV("CentreX")] private double centreX;
        [BJV("CentreY")] private double centreY;
        [BJV("Radius")] private double radius;
        [BJV("StartAngle")] private double startAngle;
        [BJV("EndAngle")] private double endAngle;

        private IZM() { }

        // The arc over the polar angles, run clockwise.
        public IZM(UZP centre, double radius, DoubleRange angles)
            : this(centre, radius, Math.Max(angles.Min, angles.Max), Math.Min(angles.Min, angles.Max))
        {
        }

        // The arc from the polar angle start to end: clockwise when end is the smaller, else anticlockwise.
        internal IZM(UZP centre, double radius, double start, double end)
        {
            centreX = centre.QOA;
            centreY = centre.ROA;
            this.radius = radius;
            startAngle = start;
            endAngle = end;
        }

        public UZP JQ => new UZP(centreX, centreY);
        public double UQ => radius;
        public bool QF => radius == 0.0;
        public JNP CQ => new JNP(startAngle, endAngle, true);
        public override DoubleRange TRange => new DoubleRange(1.5 * Math.PI - Math.Max(startAngle, endAngle), 1.5 * Math.PI - Math.Min(startAngle, endAngle));
        public override BasicCurveTypes QD => BasicCurveTypes.Arc;

        public override UZP VQ(double t) => Derivative(t, 0);

        protected internal override UZP Derivative(double t, int order)
        {
            bool anticlockwise = startAngle < endAngle;
            double a = (anticlockwise ? 3.0 * Math.PI - startAngle - endAngle - t : t) + order * Math.PI / 2.0;
            // A corner of no radius turns its tangent as an arc of vanishing radius would.
            double r = (order > 0 && radius == 0.0 ? 1e-12 : radius) * (anticlockwise && order % 2 == 1 ? -1.0 : 1.0);
            UZP d = new UZP(-r * Math.Sin(a), -r * Math.Cos(a));
            return order == 0 ? UZP.FUCT(JQ, d) : d;
        }
    }
}

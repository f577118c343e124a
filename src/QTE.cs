using CALLEMEX.Geometry.TwoD.Curves;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    // A straight line segment from the start point (parameter 0) to the end point (parameter 1).
    public class QTE : LZM
    {
        [BJV("StartX")] private double startX;
        [BJV("StartY")] private double startY;
        [BJV("EndX")] private double endX;
        [BJV("EndY")] private double endY;

        private QTE() { }

        private QTE(UZP start, UZP end)
        {
            startX = start.QOA;
            startY = start.ROA;
            endX = end.QOA;
            endY = end.ROA;
        }

        // The segment between two points.
        public static QTE MN(UZP start, UZP end) => new QTE(start, end);

        // The segment from a point along a vector.
        public static QTE WA(UZP start, UZP vector) => new QTE(start, UZP.FUCT(start, vector));

        // The vector from the start to the end.
        public UZP EA => new UZP(endX - startX, endY - startY);

        // The unit vector along the line.
        public UZP XN => EA.LUUG();

        // The vector of the length along the line.
        public UZP KN(double length) => UZP.SOIT(length, XN);

        // The line turned by the angle about the centre.
        public QTE EN(double angle, UZP centre) => new QTE(ER.IUY(angle, centre), JR.IUY(angle, centre));

        // The same segment as a plain line.
        public static implicit operator EBM(QTE line) => new EBM(line.ER, line.JR);

        public override DoubleRange TRange => new DoubleRange(0.0, 1.0);
        public override BasicCurveTypes QD => BasicCurveTypes.Line;

        public override UZP VQ(double t) => new UZP(startX + t * (endX - startX), startY + t * (endY - startY));

        protected internal override UZP Derivative(double t, int order) =>
            order == 0 ? VQ(t) : order == 1 ? new UZP(endX - startX, endY - startY) : UZP.KOA;
    }
}

namespace CALLEMEX
{
    // An end of a piece of curve in the graph of the envelope: the piece, the parameter and the point.
    public sealed class CurveNode
    {
        public CurveNode(GSM curve, bool atStart)
        {
            Curve = curve;
            Parameter = atStart ? curve.TRange.Min : curve.TRange.Max;
            Point = curve.VQ(Parameter);
        }

        public GSM Curve { get; }

        public double Parameter { get; }

        public UZP Point { get; }
    }
}

using System;

namespace CALLEMEX
{
    // Where two curves cross: the parameter on each. A parameter within a billionth of the span of
    // an end of its curve is taken at that end, so that it meets the node there.
    public sealed class CurveCrossing
    {
        private readonly double firstParameter;
        private readonly double secondParameter;

        public CurveCrossing(GSM first, GSM second, double firstParameter, double secondParameter)
        {
            First = first;
            Second = second;
            this.firstParameter = AtEnd(first, firstParameter);
            this.secondParameter = AtEnd(second, secondParameter);
        }

        public GSM First { get; }

        public GSM Second { get; }

        public bool Involves(GSM curve) => ReferenceEquals(curve, First) || ReferenceEquals(curve, Second);

        public double ParameterOn(GSM curve) => ReferenceEquals(curve, First) ? firstParameter : secondParameter;

        private static double AtEnd(GSM curve, double t)
        {
            double tolerance = 1e-9 * Math.Max(curve.TRange.Spread, 1e-12);
            if (t <= curve.TRange.Min + tolerance)
                return curve.TRange.Min;
            if (t >= curve.TRange.Max - tolerance)
                return curve.TRange.Max;
            return t;
        }
    }
}

using System;
using CALLEMEX.Geometry.TwoD.Curves;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    // A circular arc over a chord: from a start point along a chord of given direction and length,
    // bulging by the crown (the height of the arc over the chord's middle) to the side given by
    // the sense. The parameter is the angle turned from the start; a zero crown gives the chord.
    public class ZHE : LZM
    {
        [BJV("StartX")] private double startX;
        [BJV("StartY")] private double startY;
        [BJV("Sense")] private double sense;
        [BJV("Direction")] private double direction;
        [BJV("Crown")] private double crown;
        [BJV("Chord")] private double chord;

        private ZHE() { }

        public ZHE(UZP start, double sense, double direction, double crown, double chord)
        {
            startX = start.QOA;
            startY = start.ROA;
            this.sense = Math.Sign(sense) == 0 ? 1 : Math.Sign(sense);
            this.direction = direction;
            this.crown = crown;
            this.chord = chord;
        }

        // The crown of the arc.
        public double UP => crown;

        public override BasicCurveTypes QD => BasicCurveTypes.Arc;

        private bool IsStraight => crown == 0 || chord == 0;

        private double Radius => (chord * chord / 4 + crown * crown) / (2 * Math.Abs(crown));

        // The crown side: to the left of the chord for a positive product of sense and crown.
        private double Side => sense * Math.Sign(crown);

        private UZP Centre
        {
            get
            {
                double offset = Radius - Math.Abs(crown);
                double midX = startX + chord / 2 * Math.Cos(direction), midY = startY + chord / 2 * Math.Sin(direction);
                // From the chord's middle the centre lies away from the bulge.
                return new UZP(midX + Side * offset * Math.Sin(direction), midY - Side * offset * Math.Cos(direction));
            }
        }

        private double StartAngle => Math.Atan2(startY - Centre.ROA, startX - Centre.QOA);

        // Turning from the start towards the end: clockwise when the arc bulges to the left.
        private double Turn => -Side;

        public override DoubleRange TRange => IsStraight
            ? new DoubleRange(0, chord)
            : new DoubleRange(0, 2 * Math.Asin(Math.Min(1, chord / (2 * Radius))));

        public override UZP VQ(double t)
        {
            if (IsStraight)
                return new UZP(startX + t * Math.Cos(direction), startY + t * Math.Sin(direction));
            UZP centre = Centre;
            double a = StartAngle + Turn * t;
            return new UZP(centre.QOA + Radius * Math.Cos(a), centre.ROA + Radius * Math.Sin(a));
        }

        protected internal override UZP Derivative(double t, int order)
        {
            if (order == 0) return VQ(t);
            if (IsStraight)
                return order == 1 ? new UZP(Math.Cos(direction), Math.Sin(direction)) : UZP.KOA;
            double a = StartAngle + Turn * t + order * Math.PI / 2;
            double scale = Radius * Math.Pow(Turn, order);
            return new UZP(scale * Math.Cos(a), scale * Math.Sin(a));
        }

        // The parameter within the range where the arc reaches the x coordinate, found by
        // bisection; an x outside the range's ends gives the nearer end.
        public double RP(double x, DoubleRange range)
        {
            double low = range.Min, high = range.Max;
            double fLow = VQ(low).QOA - x, fHigh = VQ(high).QOA - x;
            if (Math.Sign(fLow) == Math.Sign(fHigh))
                return Math.Abs(fLow) <= Math.Abs(fHigh) ? low : high;
            for (int i = 0; i < 100 && high - low > 1e-15 * Math.Max(1, Math.Abs(high)); i++)
            {
                double mid = (low + high) / 2, fMid = VQ(mid).QOA - x;
                if (Math.Sign(fMid) == Math.Sign(fLow)) { low = mid; fLow = fMid; }
                else high = mid;
            }
            return (low + high) / 2;
        }
    }
}

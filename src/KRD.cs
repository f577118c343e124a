using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    // A segment of a profile modification: from its start roll distance on, its slope and crown.
    public sealed class KRD : AKD
    {
        public KRD(LRD owner) : base(owner.VUET)
        {
        }

        public KRD(double startRollDistance, double slope, double crown, bool pinnedToStart, KGM gear)
            : base(startRollDistance, slope, crown, gear)
        {
            IKET = pinnedToStart;
        }

        public static KRD HMET(double startRollDistance, double slope, double crown, KGM gear) =>
            new KRD(startRollDistance, slope, crown, false, gear);

        // The profile micro geometry range of the gear.
        public override DoubleRange EAV => ALD.AHB(RIV);

        // The start roll distance; a value at or beyond an end of the range pins the segment to that end.
        public double DMET
        {
            get => NKET;
            set
            {
                DoubleRange range = EAV;
                IKET = range != null && value <= range.Min;
                PKET = range != null && !IKET && value >= range.Max;
                if (!IKET && !PKET) NKET = value;
            }
        }
    }
}

/*
 * Builds one lead form relief row from the owner's VUGT modification at this roll distance. Depth
 * starts as the negated HMAT value. The size and upper limit deviations sit half of NNET above and
 * below it. A grind-off correction picked by the YDM.LYY flags shifts all three by the same
 * amount, and then every sign is flipped.
 */
using System.ComponentModel;

namespace CALLEMEX
{
    [Description("Lead Form Relief with Deviation")]
    public sealed class LeadFormReliefWithDeviation : LeadReliefWithDeviation
    {
        public LeadFormReliefWithDeviation(string name, double rollDistance, YJM owner)
            : base(name, rollDistance, owner)
        {
            SJM derivativeModification = Owner.VUGT;
            Depth = -derivativeModification.HMAT(RollDistance);

            double halfNominalLowerToUpperLimitDistance = 0.5 * Owner.NNET;
            SizeDeviation = Depth + halfNominalLowerToUpperLimitDistance;
            UpperLimitDeviation = Depth - halfNominalLowerToUpperLimitDistance;

            double correctionAmountForGrindOff = 0.0;
            // VWXT is checked first, so it wins if both flags are set; with neither set the
            // correction stays zero and only the sign flip applies.
            if (YDM.LYY.VWXT)
            {
                correctionAmountForGrindOff = derivativeModification.GEGT + halfNominalLowerToUpperLimitDistance;
            }
            else if (YDM.LYY.LWXT)
            {
                correctionAmountForGrindOff = derivativeModification.GEGT;
            }
            Depth += correctionAmountForGrindOff;
            SizeDeviation += correctionAmountForGrindOff;
            UpperLimitDeviation += correctionAmountForGrindOff;

            // Our data is naturally generated toward material on, but for reporting purposes
            // we treat the relief as negative
            Depth *= -1;
            // Example: HMAT 10, NNET 4 and LWXT with GEGT 1 give depth -10+1=-9, size -8+1=-7 and
            // upper -12+1=-11, which become 9, 7 and 11 after the flip.
            SizeDeviation *= -1;
            UpperLimitDeviation *= -1;
        }
    }
}

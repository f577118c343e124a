/*
 * Builds one total lead relief row with the same steps as the lead form row, but with the
 * tolerance band taken from Owner.PNET. Depth is the negated VUGT HMAT at the roll distance, and
 * size and upper limit deviations sit half of PNET on either side. The grind-off correction
 * follows the YDM.LYY flags, and all three values are then negated.
 */
using System.ComponentModel;

namespace CALLEMEX
{
    [Description("Total Lead Relief with Deviation")]
    public sealed class TotalLeadReliefWithDeviation : LeadReliefWithDeviation
    {
        public TotalLeadReliefWithDeviation(string name, double rollDistance, YJM owner)
            : base(name, rollDistance, owner)
        {
            SJM derivativeModification = Owner.VUGT;
            Depth = -derivativeModification.HMAT(RollDistance);

            double halfNominalLowerToUpperLimitDistance = 0.5 * Owner.PNET;
            SizeDeviation = Depth + halfNominalLowerToUpperLimitDistance;
            UpperLimitDeviation = Depth - halfNominalLowerToUpperLimitDistance;

            // With both flags false no correction applies. VWXT is tested first and adds the half
            // band on top of GEGT.
            double correctionAmountForGrindOff = 0.0;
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
            // Example: HMAT 8, PNET 2 and no flags give depth -8, size -7 and upper -9, reported
            // as 8, 7 and 9.
            SizeDeviation *= -1;
            UpperLimitDeviation *= -1;
        }
    }
}

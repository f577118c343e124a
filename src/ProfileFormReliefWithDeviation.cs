/*
 * Builds one profile form relief row from the owner's OUGT modification. Depth is the negated NQAT
 * at the roll distance, and the size and upper limit deviations sit half of AHMT above and below
 * it. The grind-off correction is GEGT plus the half band under VWXT, or GEGT alone under LWXT. It
 * shifts all three values before they are negated for reporting.
 */
using System.ComponentModel;

namespace CALLEMEX
{
    [Description("Profile Form Relief with Deviation")]
    public sealed class ProfileFormReliefWithDeviation : ProfileReliefWithDeviation
    {
        public ProfileFormReliefWithDeviation(string name, double rollDistance, YJM owner)
            : base(name, rollDistance, owner)
        {
            OQM derivativeModification = Owner.OUGT;
            Depth = -derivativeModification.NQAT(RollDistance);

            // Example: AHMT 6 gives a band of 3, so depth -5 yields size -2 and upper -8 before
            // correction and flip.
            double halfNominalLowerToUpperLimitDistance = 0.5 * Owner.AHMT;
            SizeDeviation = Depth + halfNominalLowerToUpperLimitDistance;
            UpperLimitDeviation = Depth - halfNominalLowerToUpperLimitDistance;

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
            SizeDeviation *= -1;
            UpperLimitDeviation *= -1;
        }
    }
}

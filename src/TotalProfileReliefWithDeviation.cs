/*
 * Builds one total profile relief row from the owner's OUGT modification, with depth as the
 * negated NQAT at the roll distance. The size and upper limit deviations sit half of VOET above
 * and below the depth. A grind-off correction chosen by the YDM.LYY flags shifts all three before
 * the signs are flipped for reporting.
 */
using System.ComponentModel;

namespace CALLEMEX
{
    [Description("Total Profile Relief with Deviation")]
    public sealed class TotalProfileReliefWithDeviation : ProfileReliefWithDeviation
    {
        public TotalProfileReliefWithDeviation(string name, double rollDistance, YJM owner)
            : base(name, rollDistance, owner)
        {
            OQM profile = Owner.OUGT;
            Depth = -profile.NQAT(RollDistance);
            double halfNominalLowerToUpperLimitDistance = 0.5 * Owner.VOET;
            SizeDeviation = Depth + halfNominalLowerToUpperLimitDistance;
            UpperLimitDeviation = Depth - halfNominalLowerToUpperLimitDistance;

            double correctionAmountForGrindOff = 0.0;
            if (YDM.LYY.VWXT)
            {
                // VWXT adds the half band to GEGT, so the corrected upper limit deviation equals
                // depth plus GEGT.
                correctionAmountForGrindOff = profile.GEGT + halfNominalLowerToUpperLimitDistance;
            }
            else if (YDM.LYY.LWXT)
            {
                correctionAmountForGrindOff = profile.GEGT;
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

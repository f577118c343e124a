/*
 * Builds one lead slope relief row. Owner.RGV turns the roll distance into an angle, and the VUGT
 * modification evaluates depth (BTV) and the half tolerance band (FMAT) at that angle. FMAT is
 * used as given, not halved like the NNET band of the form variant. Grind-off correction is XMAT
 * under VWXT and GEGT under LWXT. It is added to depth, size and upper limit deviation before all
 * three are negated.
 */
using System.ComponentModel;

namespace CALLEMEX
{
    [Description("Lead Slope Relief with Deviation")]
    public sealed class LeadSlopeReliefWithDeviation : LeadReliefWithDeviation
    {
        public LeadSlopeReliefWithDeviation(string name, double rollDistance, YJM owner)
            : base(name, rollDistance, owner)
        {
            double angle = Owner.RGV(RollDistance);
            SJM plme = Owner.VUGT;
            Depth = -plme.BTV(angle);
            double halfNominalLowerToUpperLimitDistance =
             plme.FMAT(angle);
            SizeDeviation = Depth + halfNominalLowerToUpperLimitDistance;
            UpperLimitDeviation = Depth - halfNominalLowerToUpperLimitDistance;

            // Under VWXT the correction is XMAT alone rather than GEGT plus the half band, so this
            // branch is not interchangeable with the form and total variants.
            double correctionAmountForGrindOff = 0.0;
            if (YDM.LYY.VWXT)
            {
                correctionAmountForGrindOff = plme.XMAT;
            }
            else if (YDM.LYY.LWXT)
            {
                correctionAmountForGrindOff = plme.GEGT;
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

/*
 * Builds one profile slope relief row that combines form and slope effects. The extra diameter
 * argument is kept as RollDiameter and scaled by Owner.JRV into a change in involute. Depth is the
 * negated sum of the OUGT form relief NQAT and the LUGT slope term GDAT, both taken at the roll
 * distance. The half band comes from PQAT, and the grind-off correction comes from IQAT or AQAT of
 * the involute change. All three values are shifted and then negated.
 */
using System.ComponentModel;

namespace CALLEMEX
{
    [Description("Profile Slope Relief with Deviation")]
    public sealed class ProfileSlopeReliefWithDeviation : ProfileReliefWithDeviation
    {
        private readonly double change;

        public ProfileSlopeReliefWithDeviation(string name, double rollDistance, double diameter, YJM owner)
            : base(name, rollDistance, owner)
        {
            change = diameter;
            // Example: JRV 0.5 and diameter 4 give a change in involute of 2, which feeds both the
            // slope term and the correction.
            double changeInInvolute = Owner.JRV * diameter;

            OQM plme = Owner.OUGT;
            VJM slope = Owner.LUGT;

            double formReliefOnly = plme.NQAT(rollDistance);
            double formReliefRollAngleChange = slope.GDAT(changeInInvolute, rollDistance);
            // With NQAT 3 and GDAT 1 the depth is -4 before correction; a PQAT of 2 then gives
            // size -2 and upper -6.
            Depth = -(formReliefOnly + formReliefRollAngleChange);
            double halfNominalLowerToUpperLimitDistance = plme.PQAT(rollDistance);
            SizeDeviation = Depth + halfNominalLowerToUpperLimitDistance;
            UpperLimitDeviation = Depth - halfNominalLowerToUpperLimitDistance;

            double correctionAmountForGrindOff = 0.0;
            if (YDM.LYY.VWXT)
            {
                correctionAmountForGrindOff = plme.IQAT(changeInInvolute);
            }
            else if (YDM.LYY.LWXT)
            {
                correctionAmountForGrindOff = plme.AQAT(changeInInvolute);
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

        /// <summary>
        /// Exposes the diameter exactly as passed, not the scaled change in involute.
        /// </summary>
        public double RollDiameter => change;
    }
}

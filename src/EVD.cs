/*
 * Records a failed search for the shaver point cut by a given gear point. The constructor stores
 * the gear point, the error value and the flank side. SIV and ToString then fill the same DQU
 * template with the point's IOA value, its YT() value and the error, each formatted through TEQG
 * on a GFV unit, so report text and ToString text match.
 */
namespace CALLEMEX
{
    using System.ComponentModel;

    using CALLEMEX.Utility.Translation;
    using CALLEMEX.Utility.UnitsAndMeasurements;

    [Description("Gear Point Calculation Error")]
    public sealed class EVD : MVD
    {
        /// <summary>
        /// The three attribute names line up with the template's placeholders {0}, {1} and {2}, in
        /// that order.
        /// </summary>
        [ParameterDescription("gear z", "gear radius", "error")]
        public static readonly TranslatableString3Parameters DQU = (TranslatableString3Parameters)"Failed to find a point on the shaver cut by the point on the gear with z: {0} and radius: {1}. The error is {2}";
        private QZP gearPoint;
        private readonly double error;

        public EVD(in QZP point, double error, bool leftFlank) : base(leftFlank)
        {
            this.error = error;
            this.gearPoint = point;
        }

        public override void SIV(HAL report)
        {
            // Both coordinates are formatted with the SCV.SD unit, while the error in slot {2}
            // uses SCV.SU.
            GFV unit = (GFV)SCV.SD;
            PXL.JT(report, DQU, unit.TEQG(this.gearPoint.IOA, true), unit.TEQG(this.gearPoint.YT(), true), ((GFV)SCV.SU).TEQG(this.error, true));
        }

        public override string ToString()
        {
            GFV unit = (GFV)SCV.SD;
            return DQU.Format(unit.TEQG(this.gearPoint.IOA, true), unit.TEQG(this.gearPoint.YT(), true), ((GFV)SCV.SU).TEQG(this.error, true));
        }
    }
}

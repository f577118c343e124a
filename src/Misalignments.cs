using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX
{
    /// <summary>
    /// The relative displacements of a conical mesh's gears (the hypoid offset E, the pinion's and the
    /// wheel's axial positions XP and XW, and the shaft angle Sigma), as the machine-setting control
    /// parameters (BJD) name them; a conical mesh load case holds them per gear and summed.
    /// </summary>
    public sealed class Misalignments
    {
        [BJV("DeltaE")] private double deltaE;
        [BJV("DeltaXP")] private double deltaXP;
        [BJV("DeltaXW")] private double deltaXW;
        [BJV("DeltaSigma")] private double deltaSigma;

        [SFL("Delta E", MeasurementType.Length)]
        public double DeltaE { get => deltaE; set => deltaE = value; }

        [SFL("Delta XP", MeasurementType.Length)]
        public double DeltaXP { get => deltaXP; set => deltaXP = value; }

        [SFL("Delta XW", MeasurementType.Length)]
        public double DeltaXW { get => deltaXW; set => deltaXW = value; }

        [SFL("Delta Sigma", MeasurementType.AngleSmall)]
        public double DeltaSigma { get => deltaSigma; set => deltaSigma = value; }

        /// <summary>
        /// The displacements of both gears together; null where either is not known.
        /// </summary>
        public static Misalignments Sum(Misalignments first, Misalignments second)
        {
            if (first == null || second == null) return null;
            return new Misalignments
            {
                DeltaE = first.DeltaE + second.DeltaE,
                DeltaXP = first.DeltaXP + second.DeltaXP,
                DeltaXW = first.DeltaXW + second.DeltaXW,
                DeltaSigma = first.DeltaSigma + second.DeltaSigma,
            };
        }
    }
}

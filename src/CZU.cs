/*
 * Maps a chart's relative measurement (minimum, maximum, average or range) to tolerance
 * measurements for the GJG base class, and keeps the measurement chosen at construction. CZO hands
 * back the inverted mapping, where minimum and maximum trade ends, and FZO the direct one; both
 * treat average and range alike. XZO and AZO check against the stored measurement rather than any
 * argument.
 */
using CALLEMEX.Gears;
using CALLEMEX.Gears.GearDesigns.Cylindrical;

namespace CALLEMEX
{
    public sealed class CZU : GJG
    {
        /**
         * Purpose:     the RelativeMeasurements type of this chart,
         *              max, min, average, or range.
         */
        private readonly RelativeMeasurements relativeMeasurement;
		#region class constructors

		public CZU(JQG JQGDataVisualizer, JQG Visualizer, RelativeMeasurements GPURelativeMeasurement)
            : base(JQGDataVisualizer, Visualizer)
        {
            // Reads HYTT from JQGDataVisualizer, so a null first argument fails here if the base
            // constructor has not already failed.
            YIY = JQGDataVisualizer.HYTT.ToString();
            relativeMeasurement = GPURelativeMeasurement;
        }

        #endregion
        protected override ToleranceMeasurement CZO(RelativeMeasurements GPURelativeMeasurement, bool useAllowance)
        {
            return ToInvertedToleranceMeasurement(GPURelativeMeasurement, useAllowance);
        }
        protected override ToleranceMeasurement FZO(RelativeMeasurements GPURelativeMeasurement, bool useAllowance)
        {
            return ToDirectToleranceMeasurement(GPURelativeMeasurement, useAllowance);
        }
        private static
            ToleranceMeasurement ToInvertedToleranceMeasurement(RelativeMeasurements GPURelativeMeasurement, bool useAllowance)
        {
            // Inverted: Minimum with useAllowance false gives MaximumMetal, whereas the direct
            // mapping gives MinimumMetal for the same input.
            switch (GPURelativeMeasurement)
            {
                case RelativeMeasurements.Minimum:
                    return useAllowance
                         ? ToleranceMeasurement.UpperAllowance
                         : ToleranceMeasurement.MaximumMetal;
                case RelativeMeasurements.Maximum:
                    return useAllowance
                         ? ToleranceMeasurement.LowerAllowance
                         : ToleranceMeasurement.MinimumMetal;
                case RelativeMeasurements.Average:
                    return useAllowance ? ToleranceMeasurement.AverageAllowance : ToleranceMeasurement.MeanMetal;
                // Range ignores useAllowance; any value not listed yields Unspecified.
                case RelativeMeasurements.Range: return ToleranceMeasurement.Tolerance;
                default: return ToleranceMeasurement.Unspecified;
            }
        }
        private static ToleranceMeasurement ToDirectToleranceMeasurement(RelativeMeasurements GPURelativeMeasurement, bool useAllowance)
        {
            // Direct mapping keeps each end on its own side: Maximum with useAllowance true gives
            // UpperAllowance.
            switch (GPURelativeMeasurement)
            {
                case RelativeMeasurements.Minimum:
                    return useAllowance
                         ? ToleranceMeasurement.LowerAllowance
                         : ToleranceMeasurement.MinimumMetal;
                case RelativeMeasurements.Maximum:
                    return useAllowance
                         ? ToleranceMeasurement.UpperAllowance
                         : ToleranceMeasurement.MaximumMetal;
                case RelativeMeasurements.Average:
                    return useAllowance ? ToleranceMeasurement.AverageAllowance : ToleranceMeasurement.MeanMetal;
                case RelativeMeasurements.Range: return ToleranceMeasurement.Tolerance;
                default: return ToleranceMeasurement.Unspecified;
            }
        }
        protected override bool XZO(bool checkValue)
        {
            bool isValid;
            // RWTT always receives true, whatever checkValue is.
            isValid = RWTT(relativeMeasurement, true);
            // The && short-circuit means VLTT runs only when RWTT succeeds.
            return isValid && VLTT(relativeMeasurement, checkValue);
        }
        internal override BacklashTypes AZO(RelativeMeasurements GPURelativeMeasurement)
        {
            // NormalBacklash needs both a match with the stored measurement and CWTT passing;
            // otherwise the base class decides.
            if (GPURelativeMeasurement == relativeMeasurement && CWTT(relativeMeasurement)) return BacklashTypes.NormalBacklash;
            else return base.AZO(GPURelativeMeasurement);
        }
    }
}

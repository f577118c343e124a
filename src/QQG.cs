/*
 * Translates tolerance names between ToleranceExtents, TolerancedMetalMeasurements and
 * ToleranceMeasurement, and turns a single ToleranceMeasurement flag into its bit position; a
 * value with no mapping is thrown as the exception JMV.EG builds.
 */
namespace CALLEMEX
{
    using CALLEMEX.Gears;
    using CALLEMEX.Gears.GearDesigns.Cylindrical;

    /// <summary>
    /// Conversions between the ways a toleranced thickness is named.
    /// </summary>
    public static class QQG
    {
        public static ToleranceMeasurement TT(ToleranceExtents P)
        {
            switch (P)
            {
                case ToleranceExtents.Nominal:
                    return ToleranceMeasurement.Nominal;
                case ToleranceExtents.Minimum:
                    return ToleranceMeasurement.MinimumMetal;
                case ToleranceExtents.Average:
                    return ToleranceMeasurement.MeanMetal;
                case ToleranceExtents.Maximum:
                    return ToleranceMeasurement.MaximumMetal;
                default:
                    throw JMV.EG(P);
            }
        }

        /// <summary>
        /// Conversion from metal measurements is left to their ToToleranceMeasurement extension.
        /// </summary>
        public static ToleranceMeasurement TT(TolerancedMetalMeasurements P) => P.ToToleranceMeasurement();

        /// <summary>
        /// There is no nominal thickness case, so GT never returns Nominal.
        /// </summary>
        public static ToleranceExtents GT(TolerancedMetalMeasurements P)
        {
            switch (P)
            {
                case TolerancedMetalMeasurements.MinimumThickness:
                    return ToleranceExtents.Minimum;
                case TolerancedMetalMeasurements.AverageThickness:
                    return ToleranceExtents.Average;
                case TolerancedMetalMeasurements.MaximumThickness:
                    return ToleranceExtents.Maximum;
                default:
                    throw JMV.EG(P);
            }
        }

        // The slot of a single measurement: the position of its flag bit.
        public static int P(ToleranceMeasurement P)
        {
            int flags = (int)P;
            // Zero, or a value with more than one bit set, is refused: flags & (flags − 1) clears
            // the lowest set bit and leaves zero only for a power of two.
            if (flags == 0 || (flags & (flags - 1)) != 0) throw JMV.EG(P);
            // Counting right shifts until nothing is left gives the bit index: 4 shifts to 2, then
            // 1, then 0, so its slot is 2.
            int slot = 0;
            while ((flags >>= 1) != 0) slot++;
            return slot;
        }
    }
}

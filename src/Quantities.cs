/*
 * Named measurement-type constants; Length3 is simply MeasurementType.Length under another name.
 */
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX
{
    public static class Quantities
    {
        public const MeasurementType Length3 = MeasurementType.Length;

        public const MeasurementType Angle = MeasurementType.Angle;
    }
}

using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX
{
    /// <summary>
    /// Formatters of values in the display units now in use.
    /// </summary>
    public static class Formatters
    {
        public static Formatter Angle => new Formatter(MeasurementType.Angle, SCV.TT.QMQG);

        public static Formatter Length => new Formatter(MeasurementType.Length, SCV.SD.QMQG);
    }
}

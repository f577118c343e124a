/*
 * Enum of measurement units, holding only Percent.
 */
namespace CALLEMEX.MastaAPIUtility.UnitsAndMeasurements
{
    public enum MeasurementUnit
    {
        Percent
    }
}

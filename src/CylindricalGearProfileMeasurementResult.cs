using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX
{
    /// <summary>
    /// A result plotted along the profile: its values (y) against the position of their points
    /// (x), with what the values are and the quantity they are in.
    /// </summary>
    public sealed class CylindricalGearProfileMeasurementResult : CEN
    {
        // The quantity the values are in.
        public GFV PhysicalType { get; set; }

        public MeasurementType PhysicalTypeNameIdentifier { get; set; }

        // What the positions of the points are (e.g. pinion roll distance).
        public string PointType { get; set; }

        // The name of the row property the values come from.
        public string DataType { get; set; }

        public void AddData(double position, double value) => Add(position, value);
    }
}

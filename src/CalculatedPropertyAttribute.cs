using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX
{
    // Labels a property whose value is calculated, with its measurement.
    public sealed class CalculatedPropertyAttribute : SFL
    {
        public CalculatedPropertyAttribute(string name, MeasurementType measurementType, params UVL[] features)
            : base(name, measurementType, features)
        {
        }
    }
}

/*
 * An SFL attribute subclass taking a name, a name with a measurement type, or a name, symbol and
 * measurement type, each forwarded to the matching base constructor.
 */
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX
{
    public sealed class PropertyMetadata : SFL
    {
        public PropertyMetadata(string name) : base(name) { }

        public PropertyMetadata(string name, MeasurementType measurementType) : base(name, measurementType) { }

        public PropertyMetadata(string name, string symbol, MeasurementType measurementType) : base(name, symbol, measurementType) { }
    }
}

/*
 * SFL specialization offering three ways to describe a property: by name alone, with a measurement
 * type, or with a symbol as well. Each constructor forwards its arguments unchanged to the
 * matching base constructor.
 */
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX
{
    public sealed class MetadataProperty : SFL
    {
        public MetadataProperty(string name)
            : base(name)
        {
        }

        public MetadataProperty(string name, MeasurementType measurementType)
            : base(name, measurementType)
        {
        }

        public MetadataProperty(string name, string symbol, MeasurementType measurementType)
            : base(name, symbol, measurementType)
        {
        }
    }
}

/*
 * An SFL attribute subclass whose three constructors pass a name, optionally with a measurement
 * type and also a symbol, to the matching base constructors.
 */
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX
{
    public sealed class PropertyDisplayText : SFL
    {
        public PropertyDisplayText(string name) : base(name) { }

        public PropertyDisplayText(string name, MeasurementType measurementType) : base(name, measurementType) { }

        public PropertyDisplayText(string name, string symbol, MeasurementType measurementType) : base(name, symbol, measurementType) { }
    }
}

/*
 * An SFL attribute for displayed properties, passing a name, an optional symbol and an optional
 * measurement type to the base constructors.
 */
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX
{
    public sealed class DisplayedProperty : SFL
    {
        public DisplayedProperty(string name) : base(name) { }

        public DisplayedProperty(string name, MeasurementType measurementType) : base(name, measurementType) { }

        public DisplayedProperty(string name, string symbol, MeasurementType measurementType) : base(name, symbol, measurementType) { }
    }
}

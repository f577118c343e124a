/*
 * An SFL label built from a name, with measurement None unless a MeasurementType is given.
 */
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX
{
    public sealed class ReadableNameAttribute : SFL
    {
        public ReadableNameAttribute(string name) : base(name) { }

        public ReadableNameAttribute(string name, MeasurementType measurementType) : base(name, measurementType) { }
    }
}

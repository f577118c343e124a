/*
 * An SFL label taking a name and measurement type, with an optional symbol; no features are
 * passed, so Features ends empty.
 */
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX
{
    public sealed class SummaryAttribute : SFL
    {
        public SummaryAttribute(string name, MeasurementType measurementType)
            : base(name, measurementType)
        {
        }

        public SummaryAttribute(string name, string symbol, MeasurementType measurementType)
            : base(name, symbol, measurementType)
        {
        }
    }
}

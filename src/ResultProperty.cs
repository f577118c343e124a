/*
 * An SFL label taking a name and measurement type, with an optional symbol; no UVL features are
 * passed, so Features ends empty.
 */
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX
{
    public sealed class ResultProperty : SFL
    {
        public ResultProperty(string name, MeasurementType measurementType)
            : base(name, measurementType)
        {
        }

        public ResultProperty(string name, string symbol, MeasurementType measurementType)
            : base(name, symbol, measurementType)
        {
        }
    }
}

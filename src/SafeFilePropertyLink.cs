/*
 * An SFL label always built from a name, symbol and measurement type, without features.
 */
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX
{
    public sealed class SafeFilePropertyLink : SFL
    {
        public SafeFilePropertyLink(string name, string symbol, MeasurementType measurementType)
            : base(name, symbol, measurementType)
        {
        }
    }
}

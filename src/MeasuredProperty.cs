/*
 * SFL specialization that always takes a name, a symbol and a measurement type, passing all three
 * to the base.
 */
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX
{
    public sealed class MeasuredProperty : SFL
    {
        public MeasuredProperty(string name, string symbol, MeasurementType measurementType)
            : base(name, symbol, measurementType)
        {
        }
    }
}

/*
 * An SFL attribute subclass that forwards either a name alone, or a name, symbol and measurement
 * type, to the matching base constructor.
 */
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX
{
    public sealed class PropertyDescriptionAttribute : SFL
    {
        public PropertyDescriptionAttribute(string name)
            : base(name)
        {
        }

        public PropertyDescriptionAttribute(string name, string symbol, MeasurementType measurementType)
            : base(name, symbol, measurementType)
        {
        }
    }
}

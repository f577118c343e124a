/*
 * An SFL label built from a name, with measurement None unless a MeasurementType is given.
 */
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX
{
    public sealed class ShortNameAttribute : SFL
    {
        public ShortNameAttribute(string name) : base(name)
        {
        }

        public ShortNameAttribute(string name, MeasurementType measurementType) : base(name, measurementType)
        {
        }
    }
}

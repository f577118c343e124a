/*
 * An SFL attribute that takes a name, optionally with a measurement type, and passes both
 * unchanged to the base.
 */
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX
{
    public sealed class Mast : SFL
    {
        public Mast(string name)
            : base(name)
        {
        }

        public Mast(string name, MeasurementType measurementType)
            : base(name, measurementType)
        {
        }
    }
}

using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    public sealed class MastaPropertyAttribute : SFL
    {
        public MastaPropertyAttribute(string name)
            : base(name)
        {
        }

        public MastaPropertyAttribute(string name, MeasurementType measurementType)
            : base(name, measurementType)
        {
        }

        public MastaPropertyAttribute(string name, string symbol, MeasurementType measurementType)
            : base(name, symbol, measurementType)
        {
        }

        public MastaPropertyAttribute(string name, PropertyRestrictions restrictions)
            : base(name, restrictions)
        {
        }

        public MastaPropertyAttribute(string name, MeasurementType measurementType, MeasurementUnit unit)
            : base(name, measurementType)
        {
            Unit = unit;
        }

        public MeasurementUnit Unit { get; }
    }
}

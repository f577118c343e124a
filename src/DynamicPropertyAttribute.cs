using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX
{
    /// <summary>
    /// A reportable property of an object whose properties are listed at run time.
    /// </summary>
    public sealed class DynamicPropertyAttribute : SFL
    {
        public DynamicPropertyAttribute(string name)
            : base(name)
        {
        }

        public DynamicPropertyAttribute(string name, MeasurementType measurementType)
            : base(name, measurementType)
        {
        }
    }
}

/*
 * SFL specialization that forwards a name and an optional measurement type to the base. Only the
 * three-argument constructor sets Category, which otherwise stays null.
 */
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX
{
    public sealed class NomenclatureAttribute : SFL
    {
        public NomenclatureAttribute(string name)
            : base(name)
        {
        }

        public NomenclatureAttribute(string name, MeasurementType measurementType)
            : base(name, measurementType)
        {
        }

        /// <summary>
        /// The category is kept here because the base receives only the name and measurement type.
        /// </summary>
        public NomenclatureAttribute(string name, MeasurementType measurementType, PropertyCategory category)
            : base(name, measurementType)
        {
            Category = category;
        }

        public PropertyCategory? Category { get; }
    }
}

/*
 * An SFL whose constructors pass a name, optionally with a symbol, a measurement type or
 * restrictions, to the base. The ProductFeature constructor passes only the name and keeps the
 * feature.
 */
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX.Utility.Property
{
    public sealed class ReportablePropertyAttribute : CALLEMEX.SFL
    {
        public ReportablePropertyAttribute(string name)
            : base(name)
        {
        }

        public ReportablePropertyAttribute(string name, MeasurementType measurementType)
            : base(name, measurementType)
        {
        }

        public ReportablePropertyAttribute(string name, string symbol, MeasurementType measurementType)
            : base(name, symbol, measurementType)
        {
        }

        public ReportablePropertyAttribute(string name, PropertyRestrictions restrictions)
            : base(name, restrictions)
        {
        }

        public ReportablePropertyAttribute(string name, ProductFeature feature)
            : base(name)
        {
            Feature = feature;
        }

        /// <summary>
        /// Left at the type's default value when another constructor was used.
        /// </summary>
        public ProductFeature Feature { get; }
    }
}

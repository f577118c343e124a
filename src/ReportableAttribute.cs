/*
 * An SFL label forwarding to SFL: name and features, where a leading unit code becomes the
 * measurement; name with a measurement type and optional symbol; or name with
 * PropertyRestrictions.
 */
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    public sealed class ReportableAttribute : SFL
    {
        public ReportableAttribute(string name, params UVL[] features)
            : base(name, features)
        {
        }

        public ReportableAttribute(string name, MeasurementType measurementType)
            : base(name, measurementType)
        {
        }

        public ReportableAttribute(string name, string symbol, MeasurementType measurementType)
            : base(name, symbol, measurementType)
        {
        }

        /// <summary>
        /// Measurement stays None and Features empty here; Restrictions is set only through this
        /// path.
        /// </summary>
        public ReportableAttribute(string name, PropertyRestrictions restrictions)
            : base(name, restrictions)
        {
        }
    }
}

/*
 * An SFL label whose constructors forward to SFL unchanged; only the name-and-features form reads
 * a leading unit code as the measurement, since the others already give a MeasurementType.
 */
using System.Collections.Generic;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX
{
    public sealed class ReportProperty : SFL
    {
        public ReportProperty(string name, params UVL[] features)
            : base(name, features)
        {
        }

        public ReportProperty(string name, MeasurementType measurementType, params UVL[] features)
            : base(name, measurementType, features)
        {
        }

        public ReportProperty(string name, string symbol, MeasurementType measurementType, params UVL[] features)
            : base(name, symbol, measurementType, features)
        {
        }

        /// <summary>
        /// Names the owner's properties that carry any SFL-derived label and whose Category is one
        /// of those given.
        /// </summary>
        public static IEnumerable<string> NamesInCategories(object owner, bool inherited, params string[] categories) => ReportedProperty.PropertyNamesInCategories(owner, inherited, categories);
    }
}

/*
 * A label that also carries ReportOption or PropertyFlag arrays, plus a reflection query naming an
 * object's labelled properties by category.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX
{
    public sealed class ReportedProperty : SFL
    {
        public ReportedProperty(string name, ReportOption[] options)
            : base(name)
        {
            Options = options;
        }

        public ReportedProperty(string name, string symbol, MeasurementType measurementType, ReportOption[] options)
            : base(name, symbol, measurementType)
        {
            Options = options;
        }

        public ReportedProperty(string name, PropertyFlag[] flags)
            : base(name)
        {
            Flags = flags;
        }

        public ReportedProperty(string name, MeasurementType measurementType, PropertyFlag[] flags)
            : base(name, measurementType)
        {
            Flags = flags;
        }

        public ReportedProperty(string name, string symbol, MeasurementType measurementType, PropertyFlag[] flags)
            : base(name, symbol, measurementType)
        {
            Flags = flags;
        }

        /// <summary>
        /// Starts empty; only the options constructors replace Options, and only the flag
        /// constructors replace Flags, so the other always stays empty.
        /// </summary>
        public ReportOption[] Options { get; } = new ReportOption[0];

        public PropertyFlag[] Flags { get; } = new PropertyFlag[0];

        public static IEnumerable<string> PropertyNamesInCategories(object owner, bool inherited, params string[] categories)
        {
            // FlattenHierarchy only adds static members, so with Instance it changes nothing;
            // inherited widens the set by leaving out DeclaredOnly.
            BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | (inherited ? BindingFlags.FlattenHierarchy : BindingFlags.DeclaredOnly);
            // Any SFL-derived label qualifies; the category must match exactly, and a property
            // without CategoryAttribute matches only when null is among the categories.
            return owner.GetType().GetProperties(flags)
                .Where(p => p.IsDefined(typeof(SFL), true) && categories.Contains(p.GetCustomAttribute<CategoryAttribute>(true)?.Category))
                .Select(p => p.Name);
        }
    }
}

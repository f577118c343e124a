/*
 * An SFL attribute whose constructors forward a name, symbol, measurement type or restrictions to
 * the base. A static helper lists the names of an owner's properties that carry SFL or a subclass
 * of it. When given categories, the helper defers to ReportedProperty. With no categories, it
 * reflects over public and non-public instance properties of the owner's own type, and also
 * includes inherited ones when inherited is set.
 */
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

        /// <summary>
        /// This is the only constructor that sets Unit. After any other constructor, Unit keeps the
        /// enum's default value, Percent.
        /// </summary>
        public MastaPropertyAttribute(string name, MeasurementType measurementType, MeasurementUnit unit)
            : base(name, measurementType)
        {
            Unit = unit;
        }

        public MeasurementUnit Unit { get; }

        /// <summary>
        /// Names of the labelled properties of an owner, all of them or those of the given
        /// categories.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<string> PropertyNames(object owner, bool inherited, params string[] categories) =>
            categories.Length > 0 ? ReportedProperty.PropertyNamesInCategories(owner, inherited, categories)
            : System.Linq.Enumerable.Select(System.Linq.Enumerable.Where(owner.GetType().GetProperties(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | (inherited ? System.Reflection.BindingFlags.FlattenHierarchy : System.Reflection.BindingFlags.DeclaredOnly)), p => p.IsDefined(typeof(SFL), true)), p => p.Name);
    }
}

namespace CALLEMEX
{
    using CALLEMEX.Utility.Property;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Reflection;

    /// <summary>
    /// Report rows of property values, change notification and number text for data files.
    /// </summary>
    public static class QEV
    {
        // Raises the event.
        public static void LT(EventHandler P, object TT) => P?.Invoke(TT, EventArgs.Empty);

        // A number as written to a data file, in full precision.
        public static string RT(double P) => P.ToString("R", CultureInfo.InvariantCulture);

        // Adds a row with the property's name and its value for each owner.
        public static BRE HG<T>(LRE P, Expression<Func<T, object>> TT, T[] GT) => AddRow(P, Member(TT.Body), GT.Cast<object>(), null);

        public static BRE HG<T>(LRE P, Expression<Func<T, object>> TT, T GT, GFV DT = null) => AddRow(P, Member(TT.Body), new object[] { GT }, DT);

        public static BRE HG<T, V>(LRE P, Expression<Func<T, V>> TT, T GT, GFV DT) => AddRow(P, Member(TT.Body), new object[] { GT }, DT);

        // Adds a row for every named property of T (only the read-only ones unless TT is set) and returns the rows.
        public static IEnumerable<BRE> UG<T>(LRE P, bool TT, T[] GT)
        {
            var rows = new List<BRE>();
            foreach (PropertyInfo property in typeof(T).GetProperties())
            {
                if (property.GetCustomAttribute<CALLEMEX.SFL>() == null || property.GetIndexParameters().Length > 0) continue;
                if (!TT && property.GetSetMethod() != null) continue;
                rows.Add(AddRow(P, property, GT.Cast<object>(), null));
            }
            return rows;
        }

        private static MemberInfo Member(Expression body)
        {
            while (body is UnaryExpression unary) body = unary.Operand;
            return ((MemberExpression)body).Member;
        }

        private static BRE AddRow(LRE table, MemberInfo member, IEnumerable<object> owners, GFV unit)
        {
            var label = member.GetCustomAttribute<CALLEMEX.SFL>();
            unit = unit ?? (label == null ? null : SCV.For(label.MeasurementType));
            var row = new BRE(label?.Name ?? member.Name);
            foreach (object owner in owners)
            {
                object value = member is PropertyInfo property ? property.GetValue(owner) : ((FieldInfo)member).GetValue(owner);
                if (value is OverridableBase<double> overridable) value = overridable.Value;
                row.FAPT(value is double number && unit != null ? unit.TEQG(number, true) : value);
            }
            table.ONB(row);
            return row;
        }
    }
}

namespace CALLEMEX
{
    using CALLEMEX.MathUtility;
    using System;
    using System.Linq.Expressions;
    using System.Reflection;

    /// <summary>
    /// A property of an object that an optimiser may vary, within a range and in steps.
    /// </summary>
    public class DUN : IUN
    {
        public DUN(SFL P, object TT, DoubleRange GT, double? DT)
            : this(P?.PropertyInfo, P, TT, GT, DT)
        {
        }

        private DUN(PropertyInfo property, SFL label, object owner, DoubleRange range, double? step)
        {
            Property = property;
            PT = label;
            Owner = owner;
            WT = range;
            NT = step;
        }

        // The label of the property, null when it has none.
        public SFL PT { get; }

        public PropertyInfo Property { get; }

        public object Owner { get; }

        // The step that the value is varied in, null when free.
        public double? NT { get; }

        public override string Name => PT?.Name ?? Property?.Name;

        public override double Value
        {
            get => Convert.ToDouble(Property.GetValue(Owner));
            set => Property.SetValue(Owner, Convert.ChangeType(value, Property.PropertyType));
        }

        public override GFV KG => (PT == null ? null : SCV.For(PT.MeasurementType)) ?? base.KG;

        public static DUN AT<T>(Expression<Func<T, object>> P, object TT, DoubleRange GT, double? DT = null)
        {
            Expression body = P.Body is UnaryExpression convert ? convert.Operand : P.Body;
            var property = (PropertyInfo)((MemberExpression)body).Member;
            return new DUN(property, property.GetCustomAttribute<SFL>(true), TT, GT, DT);
        }
    }
}

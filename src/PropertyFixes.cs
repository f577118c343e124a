namespace CALLEMEX
{
    using System;
    using System.Collections.Generic;
    using System.Linq.Expressions;
    using System.Reflection;

    /// <summary>
    /// A value suggested for a property of an object, which the user may apply.
    /// </summary>
    public class PropertyFixes : AOV
    {
        private PropertyFixes(object owner, LambdaExpression property, object value)
        {
            Owner = owner;
            Property = property;
            Value = value;
        }

        public object Owner { get; }

        public LambdaExpression Property { get; }

        public object Value { get; }

        // True when applying the value would change the property.
        public bool YERG => !Equals(Property.Compile().DynamicInvoke(Owner), Value);

        public string PropertyName => (Property.Body as MemberExpression)?.Member.Name;

        public static PropertyFixes Create<T, P, V>(T owner, Expression<Func<T, P>> TT, V GT) => new PropertyFixes(owner, TT, GT);

        // As Create, but null when the property already holds the value.
        public static PropertyFixes VERG<T, P, V>(T owner, Expression<Func<T, P>> TT, V GT) =>
            EqualityComparer<object>.Default.Equals(TT.Compile()(owner), GT) ? null : new PropertyFixes(owner, TT, GT);

        // Sets the property to the suggested value.
        public override void Perform()
        {
            var member = (MemberExpression)Property.Body;
            object target = member.Expression is ParameterExpression
                ? Owner
                : Expression.Lambda(member.Expression, Property.Parameters).Compile().DynamicInvoke(Owner);
            if (member.Member is PropertyInfo property) property.SetValue(target, Value);
            else ((FieldInfo)member.Member).SetValue(target, Value);
        }
    }
}

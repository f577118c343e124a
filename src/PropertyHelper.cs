/*
 * Finds the member a lambda reads, for its name or its PropertyInfo; both public methods share
 * Member, which peels conversion nodes before looking.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;

namespace CALLEMEX
{
    public static class PropertyHelper
    {
        /// <summary>
        /// The name of the property that the expression reads, through any conversion.
        /// </summary>
        public static string NameOf<TResult>(object owner, Expression<Func<TResult>> property) => Member(property.Body).Name;

        /// <summary>
        /// A field read gets through Member but fails this cast with InvalidCastException.
        /// </summary>
        public static PropertyInfo GetProperty<T, TResult>(T owner, Expression<Func<T, TResult>> property) => (PropertyInfo)Member(property.Body);

        private static MemberInfo Member(Expression body)
        {
            // A value-type property read through a lambda returning object or a wider type arrives
            // wrapped in Convert nodes, as in x => (object)x.Count; peeling them exposes the
            // member read.
            while (body is UnaryExpression unary && (unary.NodeType == ExpressionType.Convert || unary.NodeType == ExpressionType.ConvertChecked))
            {
                body = unary.Operand;
            }

            // Any other body, such as a method call or a constant, is rejected.
            return body is MemberExpression member ? member.Member : throw new ArgumentException("The expression does not read a property.", nameof(body));
        }
    }
}

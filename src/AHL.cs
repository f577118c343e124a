/*
 * Builds a translatable message whose parameters are the display names of properties picked by
 * lambda expressions. Format runs the stored closure each time, so the names are resolved afresh
 * on every call.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;
using CALLEMEX.Utility.Translation;

namespace CALLEMEX
{
    /// <summary>
    /// A status message about one or two properties of an object, which it names in the text.
    /// </summary>
    public class AHL<T, V1, V2> : ITranslatableString0Parameters
    {
        private readonly Func<string> format;

        public AHL(ITranslatableString1Parameter message, T owner, Expression<Func<T, V1>> property)
        {
            Owner = owner;
            format = () => message.Format(NameOf(property.Body));
        }

        public AHL(TranslatableString2Parameters message, T owner, Expression<Func<T, V1>> first, Expression<Func<T, V2>> second)
        {
            Owner = owner;
            format = () => message.Format(NameOf(first.Body), NameOf(second.Body));
        }

        public T Owner { get; }

        public string Format() => format();

        public override string ToString() => Format();

        private static string NameOf(Expression body)
        {
            // Conversion nodes, such as the boxing added when a value-type property is read as
            // object, are unwrapped to reach the member access.
            while (body is UnaryExpression unary)
            {
                body = unary.Operand;
            }

            MemberInfo member = (body as MemberExpression)?.Member;
            // Prefers the SFL name, then the member's own name, then the raw expression text for
            // anything that is not a member access.
            return member?.GetCustomAttribute<SFL>()?.Name ?? member?.Name ?? body.ToString();
        }
    }
}

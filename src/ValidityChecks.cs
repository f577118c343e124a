using System;
using System.Linq.Expressions;
using CALLEMEX.Utility.Translation;

namespace CALLEMEX
{
    /// <summary>
    /// Checks of a design's values that add an error to a status when they fail.
    /// </summary>
    public static class ValidityChecks
    {
        private static readonly TranslatableString2Parameters MustBeLessThan = "{0} must be less than {1}.";

        public static Check<TOwner, TValue> Property<TOwner, TValue>(FXL status, TOwner owner, Expression<Func<TOwner, TValue>> property) =>
            new Check<TOwner, TValue>(status, owner, property);

        public static Check<TOwner, TValue> Value<TOwner, TValue>(FXL status, TOwner owner, Expression<Func<TOwner, TValue>> property) =>
            new Check<TOwner, TValue>(status, owner, property);

        public static WXL AddMessage(FXL status, ITranslatableString1Parameter message, object parameter) => status.ET(message, parameter);

        public static WXL AddMessage(FXL status, ITranslatableString2Parameters message, object parameter0, object parameter1) =>
            status.ET(new TranslatableString0Parameters(message.Format(parameter0, parameter1)));

        private static string NameOf(LambdaExpression property)
        {
            Expression body = property.Body;
            while (body is UnaryExpression unary && unary.NodeType == ExpressionType.Convert)
            {
                body = unary.Operand;
            }

            return body is MemberExpression member ? member.Member.Name : body.ToString();
        }

        public sealed class Check<TOwner, TValue>
        {
            private readonly FXL status;
            private readonly TOwner owner;
            private readonly Expression<Func<TOwner, TValue>> property;

            internal Check(FXL status, TOwner owner, Expression<Func<TOwner, TValue>> property)
            {
                this.status = status;
                this.owner = owner;
                this.property = property;
            }

            private double Value => Convert.ToDouble(property.Compile()(owner));

            public bool LessThan<TOther>(Expression<Func<TOwner, TOther>> other) => LessThanMultipleOf(other, 1.0);

            public bool LessThanMultipleOf<TOther>(Expression<Func<TOwner, TOther>> other, double factor)
            {
                double limit = factor * Convert.ToDouble(other.Compile()(owner));
                if (Value < limit)
                {
                    return true;
                }

                string limitName = factor == 1.0 ? NameOf(other) : factor + " x " + NameOf(other);
                status.ET(MustBeLessThan, NameOf(property), limitName);
                return false;
            }
        }
    }
}

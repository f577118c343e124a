using System;
using System.Linq.Expressions;
using CALLEMEX.Utility.ModelValidation;
using CALLEMEX.Utility.Translation;

namespace CALLEMEX
{
    /// <summary>
    /// Checks of a design's values that add an error to a status when they fail (see ISV).
    /// </summary>
    public static class ValidityChecks
    {
        public static Check<TOwner, TValue> Property<TOwner, TValue>(FXL status, TOwner owner, Expression<Func<TOwner, TValue>> property) =>
            new Check<TOwner, TValue>(status, owner, property);

        public static Check<TOwner, TValue> Value<TOwner, TValue>(FXL status, TOwner owner, Expression<Func<TOwner, TValue>> property) =>
            new Check<TOwner, TValue>(status, owner, property);

        public static WXL AddMessage(FXL status, ITranslatableString1Parameter message, object parameter) => status.ET(message, parameter);

        public static WXL AddMessage(FXL status, ITranslatableString2Parameters message, object parameter0, object parameter1) =>
            status.ET(new TranslatableString0Parameters(message.Format(parameter0, parameter1)));

        public sealed class Check<TOwner, TValue> : ISV<TOwner, TValue>
        {
            internal Check(FXL status, TOwner owner, Expression<Func<TOwner, TValue>> property)
                : base(status, owner, property, StatusItemSeverity.Error)
            {
            }

            /// <summary>
            /// True when the value is less than the other property; else an error is added.
            /// </summary>
            public bool LessThan<TOther>(Expression<Func<TOwner, TOther>> other) => !OT(other);

            /// <summary>
            /// True when the value is not above the factor times the other property; else an error is added.
            /// </summary>
            public bool LessThanMultipleOf<TOther>(Expression<Func<TOwner, TOther>> other, double factor) => !IT(other, factor, 0.0);
        }
    }
}

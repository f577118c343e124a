using System.Collections.Generic;

namespace CALLEMEX.Utility.Property
{
    /// <summary>
    /// A calculated value that the user may override. Value is the override while Overridden is
    /// set, else the calculated value.
    /// </summary>
    public abstract class OverridableBase<T>
    {
        public virtual T CalculatedValue { get; set; }

        public T OverrideValue { get; set; }

        public bool Overridden { get; set; }

        public string CalculatedString { get; set; }

        public string OverrideString { get; set; }

        public bool AllowOverrideStateToBeUserSpecified { get; set; } = true;

        public T Value => Overridden ? OverrideValue : CalculatedValue;

        public void SetCalculatedValue(T value)
        {
            CalculatedValue = value;
        }

        public void SetCalculatedValue(T value, string calculatedString)
        {
            CalculatedValue = value;
            CalculatedString = calculatedString;
        }

        /// <summary>
        /// Equal when both the override state and the override value match; the calculated value
        /// is not stored state, so it is not compared.
        /// </summary>
        public bool IYRG(OverridableBase<T> other) => !AreDifferent(this, other);

        public bool IsEqualTo(OverridableBase<T> other) => IYRG(other);

        public bool EquallyOverriddenAs(OverridableBase<T> other) => IYRG(other);

        public bool NullableValuesEqual(OverridableBase<T> other) => IYRG(other);

        /// <summary>
        /// Writes the override state and value into the owner's fields and reports whether either
        /// changed. With invertFlag the owner's flag means "calculated" rather than "overridden".
        /// </summary>
        public bool OYRG(ref bool overriddenField, ref T valueField, bool invertFlag)
        {
            bool flag = invertFlag ? !Overridden : Overridden;
            bool changed = flag != overriddenField || !EqualityComparer<T>.Default.Equals(valueField, OverrideValue);
            overriddenField = flag;
            valueField = OverrideValue;
            return changed;
        }

        public bool TrySet(ref bool overriddenField, ref T valueField, bool invertFlag) => OYRG(ref overriddenField, ref valueField, invertFlag);

        public static T TGUG(OverridableBase<T> overridable) => overridable == null ? default(T) : overridable.Value;

        /// <summary>
        /// A plain value given for an overridable one is a specified (overriding) value.
        /// </summary>
        public static implicit operator OverridableBase<T>(T value) => new Overridable<T>(value);

        public T TGUG() => Value;

        public static T GetValue(OverridableBase<T> overridable) => TGUG(overridable);

        public static T ValueOf(OverridableBase<T> overridable) => TGUG(overridable);

        public static T ValueOrNaN(OverridableBase<T> overridable)
        {
            if (overridable == null && typeof(T) == typeof(double))
            {
                return (T)(object)double.NaN;
            }
            return TGUG(overridable);
        }

        public static bool IsOverridden(OverridableBase<T> overridable) => overridable != null && overridable.Overridden;

        public static bool AreDifferent(OverridableBase<T> a, OverridableBase<T> b)
        {
            if (a == null || b == null)
            {
                return !ReferenceEquals(a, b);
            }
            return a.Overridden != b.Overridden || !EqualityComparer<T>.Default.Equals(a.OverrideValue, b.OverrideValue);
        }

        public static bool TRGT(OverridableBase<T> a, OverridableBase<T> b) => AreDifferent(a, b);

        public static bool DifferentValues(OverridableBase<T> a, OverridableBase<T> b) => AreDifferent(a, b);

        public static bool IsDifferent(OverridableBase<T> a, OverridableBase<T> b) => AreDifferent(a, b);

        public override string ToString() => Value?.ToString() ?? string.Empty;

        public static implicit operator T(OverridableBase<T> overridable) => TGUG(overridable);
    }
}

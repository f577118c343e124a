/*
 * Creates overridable values from an override value and its flag, optionally with display strings
 * or a calculated value. The constructors chain so that all of them end in the (value, flag) one.
 */
namespace CALLEMEX.Utility.Property
{
    public class Overridable<T> : OverridableBase<T>
    {
        public Overridable()
        {
        }

        /// <summary>
        /// A lone value counts as overridden.
        /// </summary>
        public Overridable(T overrideValue)
            : this(overrideValue, true)
        {
        }

        public Overridable(T overrideValue, bool overridden)
        {
            OverrideValue = overrideValue;
            Overridden = overridden;
        }

        public Overridable(T overrideValue, bool overridden, string calculatedString, string overrideString)
            : this(overrideValue, overridden)
        {
            CalculatedString = calculatedString;
            OverrideString = overrideString;
        }

        public Overridable(T calculatedValue, T overrideValue, bool overridden)
            : this(overrideValue, overridden)
        {
            // The calculated value is set after the chained constructor has stored the override.
            CalculatedValue = calculatedValue;
        }

        /// <summary>
        /// Shallow copy: reference-type values inside are shared with the original.
        /// </summary>
        public Overridable<T> Clone() => (Overridable<T>)MemberwiseClone();

        /// <summary>
        /// A plain value given for an overridable one is a specified (overriding) value.
        /// </summary>
        public static implicit operator Overridable<T>(T value) => new Overridable<T>(value);
    }
}

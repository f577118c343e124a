/*
 * A type converter that shows a boolean failure flag as Pass or Fail text and reads that text
 * back, falling back to BooleanConverter for everything else.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace CALLEMEX
{
    // Shows a check's failure flag: true as "Fail", false as "Pass".
    public sealed class PassFailConverter : BooleanConverter
    {
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // Only a bool going to string is relabelled; every other target keeps the base
            // behaviour.
            if (destinationType == typeof(string) && value is bool failed)
                return failed ? "Fail" : "Pass";
            return base.ConvertTo(context, culture, value, destinationType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            if (value is string text)
            {
                // Matching ignores case and surrounding spaces, so " fail " gives true; any other
                // text, such as "True", is left to the base parser.
                if (string.Equals(text.Trim(), "Fail", StringComparison.OrdinalIgnoreCase)) return true;
                if (string.Equals(text.Trim(), "Pass", StringComparison.OrdinalIgnoreCase)) return false;
            }
            return base.ConvertFrom(context, culture, value);
        }

        /// <summary>
        /// The order false, true lists Pass before Fail wherever standard values are offered.
        /// </summary>
        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) => new StandardValuesCollection(new[] { false, true });
    }
}

/*
 * Works by reflection on the property value that the descriptor context points at, reading its
 * Items and SelectedItem properties by name, so it serves any ListWithSelectedItem<T>. When a text
 * is picked, ConvertFrom finds the first item with that text and builds a new list of the same
 * type through its (selectedItem, items) constructor.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Linq;

namespace CALLEMEX.Utility.Property
{
    // Shows a ListWithSelectedItem as its selected item, offers its items to pick from, and turns
    // a picked item's text back into the list with that item selected.
    public sealed class ListWithSelectedItemConverter : TypeConverter
    {
        public override bool GetStandardValuesSupported(ITypeDescriptorContext context) => true;

        /// <summary>
        /// Exclusive, so the editor offers only the listed items and no free text.
        /// </summary>
        public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) => true;

        public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) =>
            new StandardValuesCollection(Items(Current(context)).Cast<object>().ToList());

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) =>
            sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            object current = Current(context);
            // Non-string input, or no current value to take items from, goes to the base
            // converter, which throws for conversions it does not support.
            if (!(value is string text) || current == null) return base.ConvertFrom(context, culture, value);
            IList items = Items(current);
            // Items are matched by their text in the given culture; when texts repeat, the first
            // match wins.
            object item = items.Cast<object>().FirstOrDefault(i => Convert.ToString(i, culture) == text);
            if (item == null) throw new NotSupportedException($"'{text}' is not one of the items.");
            // The new list receives the current items again; Activator picks the constructor by
            // argument types.
            return Activator.CreateInstance(current.GetType(), item, items);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType) =>
            destinationType == typeof(string) && value != null
                ? Convert.ToString(value.GetType().GetProperty("SelectedItem")?.GetValue(value) ?? value, culture)
                : base.ConvertTo(context, culture, value, destinationType);

        private static object Current(ITypeDescriptorContext context) =>
            context?.Instance == null ? null : context.PropertyDescriptor?.GetValue(context.Instance);

        private static IList Items(object list) =>
            list?.GetType().GetProperty("Items")?.GetValue(list) as IList ?? new object[0];
    }
}

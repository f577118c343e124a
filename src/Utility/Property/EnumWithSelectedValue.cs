using System;
using System.Collections.Generic;
using System.Linq;

namespace CALLEMEX.Utility.Property
{
    /// <summary>
    /// An enum value shown with the values that may be chosen in its place; without a list every
    /// value of the enum may be chosen.
    /// </summary>
    public class EnumWithSelectedValue<T>
    {
        public EnumWithSelectedValue(T selectedItem)
            : this(selectedItem, Enum.GetValues(typeof(T)).Cast<T>())
        {
        }

        public EnumWithSelectedValue(T selectedItem, IEnumerable<T> availableValues)
        {
            SelectedItem = selectedItem;
            AvailableValues = availableValues.ToList();
        }

        public T SelectedItem { get; set; }

        public IReadOnlyList<T> AvailableValues { get; }

        public override string ToString() => SelectedItem.ToString();
    }
}

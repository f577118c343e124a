/*
 * Holds a list of items together with one selected item, which need not be among them and can be
 * changed later.
 */
using System.Collections.Generic;
using System.Linq;

namespace CALLEMEX.Utility.Property
{
    public class ListWithSelectedItem<T>
    {
        public ListWithSelectedItem(T selectedItem, IEnumerable<T> items)
        {
            SelectedItem = selectedItem;
            // Copies the items, so later changes to the source sequence are not seen.
            Items = items.ToList();
        }

        public T SelectedItem { get; set; }

        public IReadOnlyList<T> Items { get; }

        /// <summary>
        /// A null selection shows as an empty string.
        /// </summary>
        public override string ToString() => SelectedItem?.ToString() ?? string.Empty;
    }
}

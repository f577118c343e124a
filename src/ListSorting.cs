using System.Collections.Generic;
using System.Linq;

namespace CALLEMEX
{
    public static class ListSorting
    {
        // Sorts the list in place, keeping the order of items that compare equal.
        public static void StableSort<T>(List<T> list, IComparer<T> comparer)
        {
            var sorted = list.OrderBy(item => item, comparer).ToList();
            list.Clear();
            list.AddRange(sorted);
        }
    }
}

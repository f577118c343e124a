/*
 * LINQ wrappers: Except uses the default equality comparer when given null, and ConcatIf appends
 * more only when the condition holds.
 */
using System.Collections.Generic;
using System.Linq;

namespace CALLEMEX
{
    public static class CollectionMethods
    {
        public static IEnumerable<T> Except<T>(IEnumerable<T> items, IEnumerable<T> excluded, IEqualityComparer<T> comparer) => items.Except(excluded, comparer ?? EqualityComparer<T>.Default);

        public static IEnumerable<T> ConcatIf<T>(IEnumerable<T> items, bool condition, IEnumerable<T> more) => condition ? items.Concat(more) : items;
    }
}

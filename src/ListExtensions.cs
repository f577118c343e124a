using System.Collections.Generic;

namespace CALLEMEX
{
    public static class ListExtensions
    {
        // Puts newValue in place of every item equal to oldValue.
        public static void ReplaceAll<T>(IList<T> list, T oldValue, T newValue)
        {
            var comparer = EqualityComparer<T>.Default;
            for (int i = 0; i < list.Count; i++)
                if (comparer.Equals(list[i], oldValue))
                    list[i] = newValue;
        }
    }
}

using System.Collections.Generic;

namespace CALLEMEX
{
    public static class ListHelper
    {
        /// <summary>
        /// Puts <paramref name="newValue"/> in place of every item equal to <paramref name="oldValue"/>.
        /// </summary>
        public static void Replace<T>(IList<T> list, T oldValue, T newValue)
        {
            EqualityComparer<T> comparer = EqualityComparer<T>.Default;
            for (int i = 0; i < list.Count; i++)
            {
                if (comparer.Equals(list[i], oldValue))
                {
                    list[i] = newValue;
                }
            }
        }
    }
}

/*
 * Static wrappers over enumerable operations, most forwarding to extension methods; Sorted works
 * on a new list, leaving the source order as it was.
 */
namespace CALLEMEX
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public static class CollectionUtility
    {
        public static T First<T>(IEnumerable<T> P) => P.DG();

        public static bool HasItems<T>(IEnumerable<T> P) => P.TG();

        public static bool HasCount<T>(IEnumerable<T> P, int TT) => P.GT(TT);

        /// <summary>
        /// The identity Select hides the source's type, so the result cannot be cast back to it.
        /// </summary>
        public static IEnumerable<T> Enumerate<T>(IEnumerable<T> P) => P.Select(item => item);

        public static IEnumerable<T> Filter<T>(IEnumerable<T> P, Func<T, bool> TT) => P.Where(TT);

        public static IEnumerable<T> Without<T>(IEnumerable<T> P, T TT, IEqualityComparer<T> GT) => P.YT(TT, GT);

        public static T MinBy<T, K>(IEnumerable<T> P, Func<T, K> TT) => P.UT(TT);

        public static T[,] Copy<T>(T[,] P) => P.AD(item => item);

        public static List<T> Sorted<T>(IEnumerable<T> P, Comparison<T> TT)
        {
            // List.Sort is unstable: equal items may change order.
            var result = P.ToList();
            result.Sort(TT);
            return result;
        }
    }
}

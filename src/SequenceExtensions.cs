/*
 * Small LINQ-style sequence helpers, some declared as extension methods and the rest called
 * statically, plus Align, which pairs two lists by their longest common subsequence.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace CALLEMEX
{
    public static class SequenceExtensions
    {
        public static IEnumerable<T> Reversed<T>(this IEnumerable<T> P) => P.Reverse();

        /// <summary>
        /// Returns a reversed copy and leaves the source list in its order.
        /// </summary>
        public static List<T> Reversed<T>(this List<T> P)
        {
            var result = new List<T>(P);
            result.Reverse();
            return result;
        }

        public static T FirstItem<T>(this IEnumerable<T> P) => P.DG();

        public static T LastItem<T>(this IEnumerable<T> P) => P.WT();

        public static bool HasItems<T>(this IEnumerable<T> P) => P.Any();

        public static IEnumerable<T> Append<T>(IEnumerable<T> P, IEnumerable<T> TT) => P.Concat(TT);

        public static IEnumerable<T> Items<T>(IEnumerable P) => P.Cast<T>();

        public static IEnumerable<T> NotNull<T>(IEnumerable<T> P) where T : class => P.Where(item => item != null);

        public static T MinBy<T, K>(IEnumerable<T> P, Func<T, K> TT) => P.UT(TT);

        public static bool IsNotEmpty<T>(IEnumerable<T> P) => P.Any();

        /// <summary>
        /// Deferred: P is yielded only when the sequence is enumerated.
        /// </summary>
        public static IEnumerable<T> Once<T>(T P)
        {
            yield return P;
        }

        public static IEnumerable<T> Yield<T>(this T P) => VUV.RT(P);

        /// <summary>
        /// TT's items come first: Prepend([3], [1, 2]) yields 1, 2, 3.
        /// </summary>
        public static IEnumerable<T> Prepend<T>(IEnumerable<T> P, IEnumerable<T> TT) => TT.Concat(P);

        // Pairs the items of two sequences so that as many equal items as possible face each
        // other, in order; an item with no partner faces the default value.
        public static List<Tuple<T, T>> Align<T>(IList<T> P, IList<T> TT, Func<T, T, bool> same)
        {
            // common[i, j] counts how many items of P from i and TT from j can match in order; the
            // extra last row and column stay zero for empty tails, and time and memory grow with
            // P.Count times TT.Count.
            var common = new int[P.Count + 1, TT.Count + 1];
            for (int i = P.Count - 1; i >= 0; i--)
                for (int j = TT.Count - 1; j >= 0; j--)
                    common[i, j] = same(P[i], TT[j]) ? common[i + 1, j + 1] + 1 : Math.Max(common[i + 1, j], common[i, j + 1]);
            var pairs = new List<Tuple<T, T>>();
            int a = 0, b = 0;
            while (a < P.Count || b < TT.Count)
            {
                if (a < P.Count && b < TT.Count && same(P[a], TT[b]))
                    pairs.Add(Tuple.Create(P[a++], TT[b++]));
                else if (b == TT.Count || (a < P.Count && common[a + 1, b] >= common[a, b + 1]))
                    pairs.Add(Tuple.Create(P[a++], default(T)));
                else
                    pairs.Add(Tuple.Create(default(T), TT[b++]));
            }
            return pairs;
        }

        // The items at the indices of the range, both ends included.
        public static T[] Slice<T>(IList<T> P, IndexRange TT) => P.Skip(TT.Start).Take(TT.Count).ToArray();
    }
}

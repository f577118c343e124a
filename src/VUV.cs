/*
 * Extension helpers for sequences and two-dimensional arrays, most of them thin wrappers over
 * LINQ. The linear search DT returns the index of the first match, or -1 when nothing matches. UT,
 * MT and JT share Best, which picks an item by its key in a single pass. HU and PD read one row or
 * one column lazily, and the grid overload of XD builds on HU.
 */
namespace CALLEMEX
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Collection helpers.
    /// </summary>
    public static class VUV
    {
        public static T DG<T>(this IEnumerable<T> P) => P.First();

        /// <summary>
        /// Gives the second item. ElementAt throws when the sequence has fewer than two items.
        /// </summary>
        public static T PT<T>(this IEnumerable<T> P) => P.ElementAt(1);

        public static T WT<T>(this IEnumerable<T> P) => P.Last();

        // All the items but the last, as a piece of a path whose last point the next piece starts with.
        public static IEnumerable<T> LT<T>(this IEnumerable<T> P)
        {
            // Materialising the sequence gives its Count and lets Take read it in one pass. An
            // empty input gives Take(-1), which yields nothing.
            var items = P.ToList();
            return items.Take(items.Count - 1);
        }

        public static bool TG<T>(this IEnumerable<T> P) => P.Any();

        public static List<T> ZT<T>(this IEnumerable<T> P) => P.ToList();

        public static T[] XG<T>(this IEnumerable<T> P) => P.ToArray();

        public static List<T> CT<T>(this T P) => new List<T> { P };

        /// <summary>
        /// Yields a one-item sequence lazily, so the Concat calls below can use a single value.
        /// </summary>
        public static IEnumerable<T> RT<T>(T P)
        {
            yield return P;
        }

        public static IEnumerable<T> UG<T>(this IEnumerable<T> P) => P.Where(item => item != null);

        /// <summary>
        /// Keeps the items for which TT is false.
        /// </summary>
        public static IEnumerable<T> BT<T>(this IEnumerable<T> P, Func<T, bool> TT) => P.Where(item => !TT(item));

        public static IEnumerable<T> XT<T>(this IEnumerable<T> P, IEnumerable<T> TT) => P.Concat(TT);

        public static IEnumerable<T> XT<T>(this IEnumerable<T> P, T TT) => P.Concat(RT(TT));

        public static IEnumerable<T> FT<T>(this IEnumerable<T> P, IEnumerable<T> TT) => P.Except(TT);

        // TT followed by the items of P, as a path grows back from its end.
        public static IEnumerable<T> FT<T>(this IEnumerable<T> P, T TT) => RT(TT).Concat(P);

        /// <summary>
        /// A null comparer falls back to the default equality of T. Every item equal to TT is
        /// dropped, not only the first.
        /// </summary>
        public static IEnumerable<T> YT<T>(this IEnumerable<T> P, T TT, IEqualityComparer<T> GT) =>
            P.Where(item => !(GT ?? EqualityComparer<T>.Default).Equals(item, TT));

        public static IEnumerable<T> Without<T>(this IEnumerable<T> P, T TT) => YT(P, TT, null);

        public static bool IsAny<T>(this IEnumerable<T> P) => P != null && P.Any();

        public static List<T> ToSortedList<T>(this IEnumerable<T> P, IComparer<T> TT) => P.OrderBy(item => item, TT).ToList();

        /// <summary>
        /// Searches by default equality and returns -1 when TT is not in the list.
        /// </summary>
        public static int IndexOf<T>(this IReadOnlyList<T> P, T TT) => DT(P, TT);

        // Sorts P in place by the key TT.
        public static void GT<T, K>(this List<T> P, Func<T, K> TT) => P.Sort((a, b) => Comparer<K>.Default.Compare(TT(a), TT(b)));

        /// <summary>
        /// GT is appended only when TT is true; otherwise P comes back unchanged.
        /// </summary>
        public static IEnumerable<T> AT<T>(this IEnumerable<T> P, bool TT, params T[] GT) => TT ? P.Concat(GT) : P;

        public static IEnumerable<T> AT<T>(this IEnumerable<T> P, bool TT, IEnumerable<T> GT) => TT ? P.Concat(GT) : P;

        public static void QD<T>(this IEnumerable<T> P, Action<T> TT)
        {
            foreach (T item in P) TT(item);
        }

        /// <summary>
        /// Zip stops at the end of the shorter sequence.
        /// </summary>
        public static IEnumerable<Tuple<T, U>> LG<T, U>(this IEnumerable<T> P, IEnumerable<U> TT) => P.Zip(TT, Tuple.Create);

        public static T[] YG<T>(this IEnumerable<IEnumerable<T>> P) => P.SelectMany(items => items).ToArray();

        public static string XD<T>(this IEnumerable<T> P, char TT) => string.Join(TT.ToString(), P);

        // The rows of a table, one a line, with the cells of a row separated by TT.
        public static string XD<T>(this T[,] P, char TT) =>
            string.Join(Environment.NewLine, Enumerable.Range(0, P.GetLength(0)).Select(row => XD(HU(P, row), TT)));

        // True when no two items are equal.
        public static bool ST<T>(this IEnumerable<T> P)
        {
            var seen = new HashSet<T>();
            // HashSet.Add returns false on the first repeat, so All stops there. An empty sequence
            // gives true.
            return P.All(seen.Add);
        }

        public static int DT<T>(this IEnumerable<T> P, T TT) => DT(P, item => EqualityComparer<T>.Default.Equals(item, TT));

        public static int DT<T>(this IEnumerable<T> P, Func<T, bool> TT)
        {
            int index = 0;
            foreach (T item in P)
            {
                if (TT(item)) return index;
                index++;
            }
            return -1;
        }

        // The item with the smallest key.
        public static T UT<T, K>(this IEnumerable<T> P, Func<T, K> TT) => Best(P, TT, -1);

        // The item with the largest key.
        public static T MT<T, K>(this IEnumerable<T> P, Func<T, K> TT) => Best(P, TT, 1);

        // The item whose key is nearest to zero.
        public static T JT<T>(this IEnumerable<T> P, Func<T, double> TT) => Best(P, item => Math.Abs(TT(item)), -1);

        /// <summary>
        /// A sign of -1 flips the comparison so that the smallest key wins, and +1 makes the
        /// largest win. The test is strict, so of equal keys the earliest item is kept. For
        /// example, with keys 3, 1, 1 and sign -1, Compare(1, 3) is -1, and -1 × -1 &gt; 0, so the
        /// second item takes over. Compare(1, 1) is 0, so the third does not.
        /// </summary>
        private static T Best<T, K>(IEnumerable<T> items, Func<T, K> key, int sign)
        {
            var comparer = Comparer<K>.Default;
            using (var e = items.GetEnumerator())
            {
                // Unlike First and Last, the throw is explicit here, because the enumerator is
                // walked by hand.
                if (!e.MoveNext()) throw new InvalidOperationException("Sequence contains no elements");
                T best = e.Current;
                K bestKey = key(best);
                while (e.MoveNext())
                {
                    K current = key(e.Current);
                    if (sign * comparer.Compare(current, bestKey) > 0)
                    {
                        best = e.Current;
                        bestKey = current;
                    }
                }
                return best;
            }
        }

        // Row P of a two-dimensional array.
        public static IEnumerable<T> HU<T>(this T[,] P, int TT)
        {
            // Walks dimension 1 (the columns) at the fixed row TT.
            for (int j = 0; j < P.GetLength(1); j++) yield return P[TT, j];
        }

        // Column P of a two-dimensional array.
        public static IEnumerable<T> PD<T>(this T[,] P, int TT)
        {
            for (int i = 0; i < P.GetLength(0); i++) yield return P[i, TT];
        }

        public static U[,] AD<T, U>(this T[,] P, Func<T, U> TT)
        {
            // The result has the same shape as P, and TT is called once for each cell, row by row.
            var result = new U[P.GetLength(0), P.GetLength(1)];
            for (int i = 0; i < P.GetLength(0); i++)
                for (int j = 0; j < P.GetLength(1); j++)
                    result[i, j] = TT(P[i, j]);
            return result;
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;

namespace CALLEMEX
{
    public static class RSO
    {
        /// <summary>
        /// Adds the pair of values to the list.
        /// </summary>
        public static void TT<T1, T2>(ICollection<Tuple<T1, T2>> P, T1 TT, T2 GT) => P.Add(Tuple.Create(TT, GT));

        /// <summary>
        /// Sorts the list in place by the key of each item, keeping the order of equal keys.
        /// </summary>
        public static void GT<T, K>(IList<T> P, Func<T, K> TT)
        {
            var sorted = P.OrderBy(TT).ToList();
            for (int i = 0; i < sorted.Count; i++)
                P[i] = sorted[i];
        }
    }
}

/*
 * Extension checks on item counts. GT tests for an equal count, P for more and TT for fewer. GT
 * and P use LINQ Count(), which may walk the whole sequence; TT reads Count directly.
 */
namespace CALLEMEX
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Item count checks.
    /// </summary>
    public static class MZO
    {
        public static bool GT<T>(this IEnumerable<T> P, int TT) => P.Count() == TT;

        public static bool P<T>(this IEnumerable<T> P, int TT) => P.Count() > TT;

        public static bool TT<T>(this IReadOnlyCollection<T> P, int TT) => P.Count < TT;
    }
}

using System.Collections.Generic;
using System.Linq;

namespace CALLEMEX
{
    /// <summary>
    /// The results of one failure mode from several meshes, worst first (see CIP.CompareTo).
    /// </summary>
    public sealed class XXP
    {
        private XXP(IEnumerable<CIP> results)
        {
            KT = results.OrderBy(result => result).ToList();
        }

        public IReadOnlyList<CIP> KT { get; }

        public static XXP P(IEnumerable<CIP> results) => new XXP(results);

        public static XXP TT(IEnumerable<CIP> results) => P(results);
    }
}

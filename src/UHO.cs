using System.Collections.Generic;

namespace CALLEMEX
{
    /// <summary>
    /// A set of nodal loads of a load case.
    /// </summary>
    public sealed class UHO
    {
        private readonly List<HTO> loads = new List<HTO>();

        /// <summary>Adds the load P.</summary>
        public void TT(HTO P)
        {
            lock (loads)
                loads.Add(P);
        }

        /// <summary>The loads.</summary>
        public IReadOnlyList<HTO> DT => loads;
    }
}

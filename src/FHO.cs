using System.Collections.Generic;

namespace CALLEMEX
{
    /// <summary>
    /// The results a solver has given a load case, by kind.
    /// </summary>
    public abstract class FHO
    {
        public Dictionary<ResultsType, List<AVO>> TD { get; } = new Dictionary<ResultsType, List<AVO>>();
    }
}

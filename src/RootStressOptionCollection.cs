using System.Collections.Generic;
using CALLEMEX.NodalAnalysis;

namespace CALLEMEX
{
    // The legend (contour range) options of the root bending stress results, one set for each kind
    // of stress result, kept while the program runs.
    public static class RootStressOptionCollection
    {
        private static readonly Dictionary<StressResultsType, ContourRangeOptions> options = new Dictionary<StressResultsType, ContourRangeOptions>();

        public static ContourRangeOptions GetBendingStressLegendOptions(StressResultsType type)
        {
            lock (options)
            {
                if (!options.TryGetValue(type, out ContourRangeOptions result))
                    options[type] = result = new ContourRangeOptions();
                return result;
            }
        }
    }
}

using System.Collections.Generic;

namespace CALLEMEX
{
    // Cutter settings for one iteration of worm tooth generation: the flank allowances of the
    // cutter plus an angular offset for each tooth of a turn.
    public class WormGeometryIterationSet : RackCutter
    {
        public bool TeethGeneratorMode { get; set; }

        public List<double> ToothOffsets { get; } = new List<double>();
    }
}

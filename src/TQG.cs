using System.Collections.Generic;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    // A group of unknowns that KQG solves for together: their count, values and allowed ranges.
    public interface TQG
    {
        VectorND QSO { get; set; }

        int RSO { get; }

        IEnumerable<DoubleRange> KSO();
    }
}

using System.Collections.Generic;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    // Micro geometry given as segments over a range of a profile or lead.
    public interface IMicroGeometryInputs
    {
        DoubleRange Range { get; }

        int NumberOfSegments { get; set; }

        List<ModificationPoint> ModificationPoints { get; }
    }
}

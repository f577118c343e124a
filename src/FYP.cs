using System.Collections.Generic;
using System.Linq;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    // A surface for a 3D chart, held as lines of points.
    public class FYP
    {
        public FYP()
        {
        }

        public FYP(IEnumerable<IEnumerable<QZP>> lines)
        {
            foreach (var line in lines)
                KT(line);
        }

        public List<List<QZP>> RT { get; } = new List<List<QZP>>();

        // The range of the values (IOA) of all points.
        public DoubleRange JT => new DoubleRange(RT.SelectMany(line => line).Select(p => p.IOA));

        public void KT(IEnumerable<QZP> line) => RT.Add(line.ToList());
        public void KT(FYP other) => RT.AddRange(other.RT.Select(line => line.ToList()));
    }
}

using System.Collections.Generic;
using System.Linq;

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

        public void KT(IEnumerable<QZP> line) => RT.Add(line.ToList());
    }
}

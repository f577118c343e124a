using System.Collections.Generic;
using System.Linq;

namespace CALLEMEX
{
    // A plane face bounded by a closed wire, less the holes inside it.
    public sealed class AGE
    {
        public AGE(LGE P)
        {
            Outline = P;
            Holes = new List<LGE>();
        }

        // The face P with the hole TT cut out.
        public AGE(AGE P, LGE TT)
        {
            Outline = P.Outline;
            Holes = P.Holes.ToList();
            Holes.Add(TT);
        }

        private AGE(LGE outline, IEnumerable<LGE> holes)
        {
            Outline = outline;
            Holes = holes.ToList();
        }

        public LGE Outline { get; }

        public List<LGE> Holes { get; }

        public AGE Transformed(CQN P) => new AGE(Outline.Transformed(P), Holes.Select(hole => hole.Transformed(P)));
    }
}

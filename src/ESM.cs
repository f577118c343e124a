global using HabitusFactory = CALLEMEX.ESM;
using System.Collections.Generic;
using System.Linq;

namespace CALLEMEX
{
    public static class ESM
    {
        // The curves joined end to end into one; a single curve is returned as it is, none gives null.
        public static GSM P(IEnumerable<GSM> curves)
        {
            List<GSM> pieces = curves.Where(c => !ReferenceEquals(c, null)).ToList();
            return pieces.Count == 0 ? null : pieces.Count == 1 ? pieces[0] : new HHE(pieces);
        }

        public static GSM Combine(IEnumerable<GSM> curves) => P(curves);

        // The curves as one path, however many.
        public static HHE CreatePath(IEnumerable<GSM> curves) => new HHE(curves);
    }
}

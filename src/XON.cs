using System.Collections.Generic;

namespace CALLEMEX
{
    /// <summary>
    /// The mesh of a solver's model: its elements (VE) and its nodes in the order of their
    /// numbers (OE).
    /// </summary>
    public sealed class XON
    {
        public XON(List<ONO> P, List<LNO> TT)
        {
            VE = P;
            OE = TT;
        }

        public IReadOnlyList<ONO> VE { get; }

        public IReadOnlyList<LNO> OE { get; }
    }
}

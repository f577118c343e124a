using System.Collections.Generic;

namespace CALLEMEX
{
    /// <summary>
    /// An element of a solver's model: its nodes (AG, corners first, then any midside nodes) and
    /// the number of its material property set, counted from one (ZT).
    /// </summary>
    public sealed class ONO
    {
        public ONO(List<LNO> P, int TT)
        {
            AG = P;
            ZT = TT;
        }

        public List<LNO> AG { get; }

        public int ZT { get; }
    }
}

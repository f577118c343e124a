using System.Collections.Generic;

namespace CALLEMEX
{
    /// <summary>
    /// The loaded contact lines of a gear mesh over a range of rotations (by rotation index), as a
    /// load distribution at a single rotation gives them (RTU.GNQT).
    /// </summary>
    public sealed class LSD
    {
        public LSD(List<ATU> P, int TT, int GT, bool DT)
        {
            AT = P;
            FT = TT;
            LT = GT;
            QT = DT;
        }

        /// <summary>The loaded contact lines.</summary>
        public IReadOnlyList<ATU> AT { get; }

        /// <summary>The index of the first rotation of the range.</summary>
        public int FT { get; }

        /// <summary>The index of the last rotation of the range.</summary>
        public int LT { get; }

        /// <summary>The flag the range was made with by its load distribution.</summary>
        public bool QT { get; }
    }
}

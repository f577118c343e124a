using System.Collections.Generic;

namespace CALLEMEX
{
    /// <summary>
    /// A mesh in the optimisation data of a cylindrical gear set: its two gears, the centre
    /// distance wanted and the one their places give.
    /// </summary>
    public sealed class UZM
    {
        public UZM(GZM P, GZM TT)
        {
            JT = P;
            QT = TT;
        }

        public GZM JT { get; }

        public GZM QT { get; }

        // The centre distance asked for; NaN when none is.
        public double NT { get; set; } = double.NaN;

        // The centre distance between the places of the two gears.
        public double XT => UZP.HVIT(QT.Position, JT.Position).XEY;

        // The gears that moved when the centre distance was changed; null before.
        public IEnumerable<GZM> OT { get; set; }
    }
}

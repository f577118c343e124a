using System;
using System.Linq;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    /// <summary>
    /// An undercutting fillet: the form diameter is where the fillet crosses the involute, and the
    /// undercut is the deepest the fillet cuts into the tooth below it, along the involute normal.
    /// </summary>
    internal sealed class PKM : CRM
    {
        private const int Samples = 200;
        private readonly GSM fillet;
        private readonly YHE involute;
        private HRN crossing;
        private bool crossingFound;

        public PKM(WSU rack, GSM fillet, YHE involute)
        {
            this.fillet = fillet;
            this.involute = involute;
        }

        public YHE XT => involute;

        // The fillet from its crossing with the involute down to the root; past the crossing it runs in the space.
        public GSM IT => PT ? fillet.VJ(new DoubleRange(Crossing.MT, fillet.TRange.Max)) : fillet;

        // Without a crossing, the form diameter is taken at the closest approach and is approximate.
        public double AT => Crossing == null ? double.NaN : 2.0 * Crossing.QT.XEY;

        public bool PT
        {
            get
            {
                _ = Crossing;
                return crossingFound;
            }
        }

        public double NT()
        {
            double formRadius = 0.5 * AT, baseRadius = involute.BaseRadius, depth = 0.0;
            foreach (UZP point in fillet.HU(Samples))
            {
                double r = point.XEY;
                if (r < baseRadius || r > formRadius) continue;
                // The involute of the same base circle through the point starts this much further
                // round; base radius times the difference is the normal distance between the two.
                double start = point.PXET - YHE.Inv(Math.Acos(baseRadius / r));
                depth = Math.Max(depth, baseRadius * (start - involute.StartAngle));
            }
            return depth;
        }

        private HRN Crossing
        {
            get
            {
                if (crossing == null && fillet != null && involute != null)
                {
                    crossing = fillet.PD(involute).OrderByDescending(c => c.QT.XEY).FirstOrDefault();
                    crossingFound = crossing != null;
                    if (!crossingFound) crossing = fillet.EC(involute, false);
                }
                return crossing;
            }
        }
    }
}

using System;

namespace CALLEMEX
{
    // The sweep of a hob's teeth along its thread: the screw motion about the hob axis (z) that
    // turns by the sweep parameter and advances by the lead each turn, the hob standing at its
    // axial position.
    public sealed class ICD
    {
        private readonly VYD hob;

        public ICD(VYD P)
        {
            hob = P;
        }

        // The number of threads (starts), by which the sections of one lead are counted.
        public int IG => hob.TCJT;

        // The sweep of the tooth at the angle P round the hob: every tooth lies on the same thread,
        // so it is the thread's screw, from the hob's axial position.
        public KGE YT(double P)
        {
            double hand = hob.VKJT == Gears.Hand.Right ? 1.0 : -1.0;
            EZP axis = EZP.ZVOT;
            var screw = new KGE(in axis, DGE.DG(hand, DGE.Identity), hand * Math.Abs(hob.ECJT) / (2.0 * Math.PI));
            QZP position = new QZP(0.0, 0.0, hob.ZAJT);
            return KGE.XT(screw, new WTE(new OOP(in position)));
        }
    }
}

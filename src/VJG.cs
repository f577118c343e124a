/*
 * Event arguments carrying one RCU run, read through TT.
 */
using System;

namespace CALLEMEX
{
    public sealed class VJG : EventArgs
    {
        private readonly RCU run;

        public VJG(RCU run)
        {
            this.run = run;
        }

        public RCU TT => run;
    }
}

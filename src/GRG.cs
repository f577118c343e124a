using System;

namespace CALLEMEX
{
    /// <summary>
    /// Tells that a gear set design has changed.
    /// </summary>
    public sealed class GRG : EventArgs
    {
        public GRG(DCU P)
        {
            Design = P;
        }

        public DCU Design { get; }
    }
}

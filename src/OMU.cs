using System;

namespace CALLEMEX
{
    /// <summary>
    /// A candidate of a design space search: a copy of the design with its loads, made by an
    /// optimiser.
    /// </summary>
    public abstract class OMU<P, TT> : HDV, IDisposable where P : YRG where TT : OMU<P, TT>
    {
        protected OMU(P design, FQG loads, NMU<P, TT> optimiser)
        {
            UTM = design;
            YERT = loads;
            ko = optimiser;
        }

        // The candidate design, owned by the candidate.
        protected P UTM { get; private set; }

        // The loads and models the candidate is analysed with.
        public FQG YERT { get; }

        // The optimiser that made the candidate.
        protected NMU<P, TT> ko { get; }

        public abstract P MBV { get; }

        // The number of the candidate among the optimiser's candidates, from 1; 0 for the original
        // design.
        public int TJRT { get; set; }

        // The command that adds the candidate to the designs.
        public abstract FOV EBV { get; }

        public void Dispose()
        {
            UTM?.Dispose();
            UTM = null;
        }
    }
}

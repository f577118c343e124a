using System;
using System.Collections.Generic;
using System.Linq;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    // A curve made of pieces joined end to end. Pieces whose parameter ranges follow on from one
    // another keep them, the curve's parameter being theirs; otherwise each piece takes the span
    // of its own range in turn, from 0.
    public class HHE : GSM
    {
        private readonly List<GSM> pieces;
        private readonly List<double> starts = new List<double>();

        public HHE(params GSM[] pieces) : this((IEnumerable<GSM>)pieces)
        {
        }

        public HHE(IEnumerable<GSM> pieces)
        {
            this.pieces = pieces.Where(p => p != null).ToList();
            bool following = this.pieces.Count > 0 && Enumerable.Range(1, this.pieces.Count - 1).All(i =>
                Math.Abs(this.pieces[i].TRange.Min - this.pieces[i - 1].TRange.Max) <= 1e-12 * Math.Max(1.0, Math.Abs(this.pieces[i - 1].TRange.Max)));
            double first = following ? this.pieces[0].TRange.Min : 0.0, start = first;
            foreach (GSM piece in this.pieces)
            {
                starts.Add(start);
                start += piece.TRange.Spread;
            }
            TRange = new DoubleRange(first, start);
        }

        // The span of the curve's parameter that the piece of the index takes.
        internal DoubleRange SpanOf(int P) => new DoubleRange(starts[P], starts[P] + pieces[P].TRange.Spread);

        public IReadOnlyList<GSM> Pieces => pieces;

        public override DoubleRange TRange { get; }

        // The basic pieces, each laid on this curve's parameter over the span it takes here (the
        // same pieces each time, so a piece found by MU is one of them).
        public override IEnumerable<ETE> UU => basics ?? (basics = pieces.SelectMany((p, i) => p.UU.Select(b => b.OnShifted(starts[i] - p.TRange.Min))).ToList());

        private List<ETE> basics;

        public override UZP VQ(double t) => Derivative(t, 0);

        public override IEnumerable<double> EU => pieces.SelectMany((p, i) => p.EU.Select(u => starts[i] + u - p.TRange.Min)).Distinct();

        protected internal override UZP Derivative(double t, int order)
        {
            int i = starts.Count - 1;
            while (i > 0 && t < starts[i]) i--;
            GSM piece = pieces[i];
            return piece.Derivative(piece.TRange.Min + t - starts[i], order);
        }

        protected internal override QZP DerivativeInSpace(double t, int order)
        {
            int i = starts.Count - 1;
            while (i > 0 && t < starts[i]) i--;
            GSM piece = pieces[i];
            return piece.DerivativeInSpace(piece.TRange.Min + t - starts[i], order);
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    // A curve made of pieces joined end to end; each piece takes the span of its own parameter
    // range in turn, from 0.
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
            double start = 0.0;
            foreach (GSM piece in this.pieces)
            {
                starts.Add(start);
                start += piece.TRange.Spread;
            }
            TRange = new DoubleRange(0.0, start);
        }

        public IReadOnlyList<GSM> Pieces => pieces;

        public override DoubleRange TRange { get; }

        public override IEnumerable<ETE> UU => pieces.SelectMany(p => p.UU);

        public override UZP VQ(double t) => Derivative(t, 0);

        public override IEnumerable<double> EU => pieces.SelectMany((p, i) => p.EU.Select(u => starts[i] + u - p.TRange.Min)).Distinct();

        // Count points spread evenly along the curve by arc length, placed through the samples
        // of (parameter, arc length to it, point) that WR gives.
        public CEN SD(int count, List<Tuple<double, double, UZP>> samples)
        {
            var result = new CEN();
            if (samples.Count == 0 || count < 1) return result;
            double total = samples[samples.Count - 1].Item2;
            int j = 1;
            for (int i = 0; i < count; i++)
            {
                double s = count == 1 ? 0.0 : total * i / (count - 1);
                while (j < samples.Count - 1 && samples[j].Item2 < s) j++;
                var a = samples[Math.Max(0, j - 1)];
                var b = samples[Math.Min(j, samples.Count - 1)];
                double f = b.Item2 > a.Item2 ? (s - a.Item2) / (b.Item2 - a.Item2) : 0.0;
                result.Add(VQ(a.Item1 + f * (b.Item1 - a.Item1)));
            }
            return result;
        }

        protected internal override UZP Derivative(double t, int order)
        {
            int i = starts.Count - 1;
            while (i > 0 && t < starts[i]) i--;
            GSM piece = pieces[i];
            return piece.Derivative(piece.TRange.Min + t - starts[i], order);
        }
    }
}

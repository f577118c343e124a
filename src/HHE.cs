global using ExtendingPath = CALLEMEX.HHE;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    // A curve made of pieces joined end to end (ExtendingPath): its Segments, each piece with the
    // parameter where it starts on this curve. Pieces whose parameter ranges follow on from one
    // another keep them, the curve's parameter being theirs; otherwise (and always for a relative
    // path) each piece takes the span of its own range in turn, from 0.
    public class HHE : GSM
    {
        private List<ETE> basics;
        private DoubleRange range;

        public HHE(params GSM[] pieces) : this((IEnumerable<GSM>)pieces)
        {
        }

        public HHE(IEnumerable<GSM> pieces)
        {
            Segments = new SegmentList(this);
            SetCurves(pieces);
        }

        // The pieces at the given starts.
        public HHE(IEnumerable<KeyValuePair<double, GSM>> segments)
        {
            Segments = new SegmentList(this);
            foreach (var segment in segments)
                Segments.Add(segment);
        }

        public HHE(HHE orig) : this(orig.Segments)
        {
            IsRelative = orig.IsRelative;
        }

        // The pieces, each with its start on this curve's parameter.
        public Collection<KeyValuePair<double, GSM>> Segments { get; }

        // True when the pieces are laid one after another from 0 whatever their own parameters.
        public bool IsRelative { get; set; }

        // Values worked out from the pieces, cleared whenever they change.
        protected MGV<string, object> Cache { get; } = new MGV<string, object>();

        // The pieces (those not null), laid as the class says.
        public void SetCurves(IEnumerable<GSM> curves)
        {
            var pieces = curves.Where(p => p != null).ToList();
            bool following = !IsRelative && pieces.Count > 0 && Enumerable.Range(1, pieces.Count - 1).All(i =>
                Math.Abs(pieces[i].TRange.Min - pieces[i - 1].TRange.Max) <= 1e-12 * Math.Max(1.0, Math.Abs(pieces[i - 1].TRange.Max)));
            double start = following ? pieces[0].TRange.Min : 0.0;
            Segments.Clear();
            foreach (GSM piece in pieces)
            {
                Segments.Add(new KeyValuePair<double, GSM>(start, piece));
                start += piece.TRange.Spread;
            }
        }

        // The span of the curve's parameter that the piece of the index takes.
        internal DoubleRange SpanOf(int P) => new DoubleRange(Segments[P].Key, Segments[P].Key + Segments[P].Value.TRange.Spread);

        public IReadOnlyList<GSM> Pieces => Segments.Select(s => s.Value).ToList();

        public override DoubleRange TRange => range ?? (range = Segments.Count == 0 ? new DoubleRange(0.0, 0.0) : new DoubleRange(Segments[0].Key, SpanOf(Segments.Count - 1).Max));

        // The basic pieces, each laid on this curve's parameter over the span it takes here (the
        // same pieces each time, so a piece found by MU is one of them).
        public override IEnumerable<ETE> UU => basics ?? (basics = Segments.SelectMany(s => s.Value.UU.Select(b => b.OnShifted(s.Key - s.Value.TRange.Min))).ToList());

        public override UZP VQ(double t) => Derivative(t, 0);

        public override IEnumerable<double> EU => Segments.SelectMany(s => s.Value.EU.Select(u => s.Key + u - s.Value.TRange.Min)).Distinct();

        protected internal override UZP Derivative(double t, int order)
        {
            var s = SegmentAt(t);
            return s.Value.Derivative(s.Value.TRange.Min + t - s.Key, order);
        }

        protected internal override QZP DerivativeInSpace(double t, int order)
        {
            var s = SegmentAt(t);
            return s.Value.DerivativeInSpace(s.Value.TRange.Min + t - s.Key, order);
        }

        private KeyValuePair<double, GSM> SegmentAt(double t)
        {
            int i = Segments.Count - 1;
            while (i > 0 && t < Segments[i].Key) i--;
            return Segments[i];
        }

        // The part over the range, on this curve's parameter: each piece cut to it.
        public override GSM Segment(DoubleRange range, bool extend)
        {
            var parts = new List<KeyValuePair<double, GSM>>();
            double end = double.NaN;
            for (int i = 0; i < Segments.Count; i++)
            {
                DoubleRange span = SpanOf(i);
                double a = Math.Max(range.Min, span.Min), b = Math.Min(range.Max, span.Max);
                if (b < a || (b == a && parts.Count > 0))
                    continue;
                GSM piece = Segments[i].Value;
                double shift = piece.TRange.Min - span.Min;
                parts.Add(new KeyValuePair<double, GSM>(a, a <= span.Min && b >= span.Max ? piece : piece.Segment(new DoubleRange(a + shift, b + shift), extend)));
                end = b;
            }
            // The part ends where it was cut, not a rounding away (the sum of its pieces' spans).
            var part = new HHE(parts);
            if (parts.Count > 0)
                part.range = new DoubleRange(parts[0].Key, end);
            return part;
        }

        // The pieces whose spans meet the range.
        public List<GSM> CurvesIn(DoubleRange range) =>
            Segments.Where((s, i) => SpanOf(i).Max >= range.Min && SpanOf(i).Min <= range.Max).Select(s => s.Value).ToList();

        public bool IsSimple() => AcceptableCurves();

        // True when no two pieces of the sampled curve cross.
        protected virtual bool AcceptableCurves()
        {
            var points = new List<UZP>();
            foreach (UZP p in UU.SelectMany(b => b.Points))
                if (points.Count == 0 || UZP.HVIT(p, points[points.Count - 1]).XEY > 1e-12)
                    points.Add(p);
            for (int i = 0; i + 1 < points.Count; i++)
                for (int j = i + 2; j + 1 < points.Count; j++)
                    if (Polygon.SegmentsIntersect(points[i], points[i + 1], points[j], points[j + 1]))
                        return false;
            return true;
        }

        // The curves of a path through the crossing graph, each piece as the graph holds it: two
        // paths keep the pieces they share alike, as the envelope's comparison of them takes them
        // (a run of pieces joined into one would be a new curve in each path).
        public static List<GSM> Merge(List<GSM> curves) => new List<GSM>(curves);

        private void Changed()
        {
            basics = null;
            range = null;
            Cache.AT();
        }

        private sealed class SegmentList : Collection<KeyValuePair<double, GSM>>
        {
            private readonly HHE owner;

            public SegmentList(HHE owner)
            {
                this.owner = owner;
            }

            protected override void InsertItem(int index, KeyValuePair<double, GSM> item) { base.InsertItem(index, item); owner.Changed(); }
            protected override void SetItem(int index, KeyValuePair<double, GSM> item) { base.SetItem(index, item); owner.Changed(); }
            protected override void RemoveItem(int index) { base.RemoveItem(index); owner.Changed(); }
            protected override void ClearItems() { base.ClearItems(); owner.Changed(); }
        }
    }
}

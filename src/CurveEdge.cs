namespace CALLEMEX
{
    // An edge of the graph of the envelope between two nodes (compared by reference): along a
    // piece when both are its ends, else a join where curves meet.
    public sealed class CurveEdge
    {
        public CurveEdge(CurveNode from, CurveNode to)
        {
            From = from;
            To = to;
        }

        public CurveNode From { get; }

        public CurveNode To { get; }

        public bool Touches(CurveNode node) => ReferenceEquals(node, From) || ReferenceEquals(node, To);

        public CurveNode Opposite(CurveNode node) => ReferenceEquals(node, From) ? To : From;

        // The same edge run from the node.
        public CurveEdge OrientedFrom(CurveNode node) => ReferenceEquals(node, From) ? this : new CurveEdge(To, From);
    }
}

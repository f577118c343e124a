namespace CALLEMEX
{
    // A run of indices from Start to End, both included.
    public struct IndexRange
    {
        public IndexRange(int start, int end)
        {
            Start = start;
            End = end;
        }

        public int Start { get; }

        public int End { get; }

        public int Count => End < Start ? 0 : End - Start + 1;
    }
}

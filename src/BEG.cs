namespace CALLEMEX
{
    /// <summary>
    /// Identifies a mesh by the IDs of its two gears and the clones they mesh through.
    /// </summary>
    public sealed class BEG
    {
        public BEG(int P, int TT, int GT, int DT)
        {
            this.P = P;
            this.TT = TT;
            this.GT = GT;
            this.DT = DT;
        }

        public int P { get; }

        public int TT { get; }

        public int GT { get; }

        public int DT { get; }
    }
}

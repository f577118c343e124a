namespace CALLEMEX
{
    /// <summary>
    /// The angular extent of an arc: where it starts and how far it turns (anticlockwise positive).
    /// </summary>
    public readonly struct ArcSweep
    {
        public ArcSweep(double start, double sweep)
        {
            Start = start;
            Sweep = sweep;
        }

        public double Start { get; }

        public double Sweep { get; }

        public double End => Start + Sweep;
    }
}

namespace CALLEMEX
{
    /// <summary>
    /// The point grids of a conical gear tooth: each flank and its fillet, and the nodes along
    /// the root and the tip shared by both flanks.
    /// </summary>
    public sealed class ConicalGearGrid
    {
        public ConicalPoint[,] ConcaveFlankGrid { get; set; }

        public ConicalPoint[,] ConvexFlankGrid { get; set; }

        public ConicalPoint[,] ConcaveFilletGrid { get; set; }

        public ConicalPoint[,] ConvexFilletGrid { get; set; }

        public ConicalNode[,] RootNodes { get; set; }

        public ConicalNode[,] TipNodes { get; set; }
    }
}

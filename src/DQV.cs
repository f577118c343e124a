using System.IO.Compression;

namespace CALLEMEX
{
    /// <summary>
    /// Settings of the FE stiffness calculation.
    /// </summary>
    public sealed class DQV
    {
        public static DQV LYY { get; } = new DQV();

        public static DQV Instance => LYY;

        public bool UseMultithreading { get; set; } = true;

        // Compression of the stiffness data written to file.
        public CompressionLevel VTQG { get; set; } = CompressionLevel.Optimal;
    }
}

/*
 * Compression levels: none, best speed, default or best compression.
 */
namespace CALLEMEX.Utility.Zip
{
    public enum CompressionLevel
    {
        None,
        BestSpeed,
        Default,
        BestCompression
    }
}

/*
 * Read-only lookup giving a TTD through QFV and through a YGW-keyed indexer.
 */
namespace CALLEMEX
{
    public interface RSG
    {
        TTD QFV { get; }

        TTD this[YGW key] { get; }
    }
}

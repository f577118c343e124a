/*
 * Requires one read-only VHV property of type CKG.
 */
namespace CALLEMEX
{
    public interface IRG
    {
        CKG VHV { get; }
    }
}

/*
 * Requires implementers to give a read-only name string.
 */
namespace CALLEMEX
{
    public interface INamed
    {
        string Name { get; }
    }
}

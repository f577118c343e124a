/*
 * An interface whose implementers expose only a read-only name.
 */
namespace CALLEMEX
{
    public interface OEV
    {
        string Name { get; }
    }
}

/*
 * An empty interface with no members.
 */
namespace CALLEMEX
{
    public interface XYM
    {
    }
}

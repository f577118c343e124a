/*
 * An empty interface: types that implement it share a tag but gain no members.
 */
namespace CALLEMEX
{
    public interface DTW
    {
    }
}

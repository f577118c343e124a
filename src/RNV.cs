/*
 * A marker interface declared with no members to implement.
 */
namespace CALLEMEX
{
    public interface RNV
    {
    }
}

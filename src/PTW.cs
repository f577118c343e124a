/*
 * A marker interface with no members for types to implement.
 */
namespace CALLEMEX
{
    public interface PTW
    {
    }
}

/*
 * An empty interface: implementing it adds no members to a type.
 */
namespace CALLEMEX
{
    public interface CYM
    {
    }
}

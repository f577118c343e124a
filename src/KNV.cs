/*
 * Declares an interface with no members, so implementing it requires nothing.
 */
namespace CALLEMEX
{
    public interface KNV
    {
    }
}

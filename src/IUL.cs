/*
 * Declares no members; implementing it serves only as a tag.
 */
namespace CALLEMEX
{
    public interface IUL
    {
    }
}

/*
 * Declares no members; implementing it only tags a type.
 */
namespace CALLEMEX
{
    public interface ICopyPastable
    {
    }
}

/*
 * An interface that declares no members.
 */
namespace CALLEMEX
{
    public interface UZV
    {
    }
}

/*
 * An empty class with no members of its own.
 */
namespace CALLEMEX
{
    public class XIV
    {
    }
}

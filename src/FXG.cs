/*
 * FXG is an empty interface with no members for implementers to supply.
 */
namespace CALLEMEX
{
    public interface FXG
    {
    }
}

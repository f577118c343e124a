/*
 * Adds no members to OEV; implementing it only marks a type.
 */
namespace CALLEMEX
{
    public interface IHasName : OEV
    {
    }
}

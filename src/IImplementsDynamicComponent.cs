/*
 * Declares no members, so implementing it only tags a type.
 */
namespace CALLEMEX
{
    public interface IImplementsDynamicComponent
    {
    }
}

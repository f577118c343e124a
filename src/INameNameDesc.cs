/*
 * Extends OEV without adding members, so it only tags types.
 */
namespace CALLEMEX
{
    public interface INameNameDesc : OEV
    {
    }
}

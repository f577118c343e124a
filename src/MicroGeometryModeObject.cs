/*
 * Empty abstract base that gives micro geometry mode objects a common type.
 */
namespace CALLEMEX
{
    public abstract class MicroGeometryModeObject
    {
    }
}

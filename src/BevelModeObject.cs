/*
 * Declares an empty abstract base class for bevel mode objects.
 */
namespace CALLEMEX
{
    public abstract class BevelModeObject
    {
    }
}

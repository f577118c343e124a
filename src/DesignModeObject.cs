/*
 * Declares an empty abstract base class; derived types share only its type.
 */
namespace CALLEMEX
{
    public abstract class DesignModeObject
    {
    }
}

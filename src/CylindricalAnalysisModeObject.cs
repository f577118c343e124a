/*
 * An empty abstract base class that declares no members, state or behaviour.
 */
namespace CALLEMEX
{
    public abstract class CylindricalAnalysisModeObject
    {
    }
}

/*
 * Defines a sealed DesignObject subtype with no members beyond a parameterless constructor.
 */
namespace CALLEMEX
{
    public sealed class StraightBevelDiffGearedGearSet : DesignObject
    {
        public StraightBevelDiffGearedGearSet() { }
    }
}

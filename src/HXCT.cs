/*
 * Names the two members of a gear pair, pinion and wheel.
 */
namespace CALLEMEX
{
    public enum HXCT
    {
        Pinion,
        Wheel
    }
}

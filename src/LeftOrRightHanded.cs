/*
 * Names the two hands, left and right, as enum values.
 */
namespace CALLEMEX
{
    public enum LeftOrRightHanded
    {
        LeftHanded,
        RightHanded,
    }
}

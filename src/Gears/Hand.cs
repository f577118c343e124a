/*
 * A handedness that is either Left or Right.
 */
namespace CALLEMEX.Gears
{
    public enum Hand
    {
        Left,
        Right
    }
}

/*
 * Gives the left and right Hand values as constants under this class.
 */
using CALLEMEX.Gears;

namespace CALLEMEX
{
    public static class Handedness
    {
        public const Hand Left = Hand.Left;

        public const Hand Right = Hand.Right;
    }
}

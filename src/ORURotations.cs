using CALLEMEX.Gears;

namespace CALLEMEX
{
    /// <summary>
    /// Spiral directions as hands: a clockwise spiral, seen from the face of the gear, is a right hand.
    /// </summary>
    public static class ORURotations
    {
        public const Hand Clock = Hand.Right;

        public const Hand AntiClock = Hand.Left;
    }
}

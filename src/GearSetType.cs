using CALLEMEX.Gears;

namespace CALLEMEX
{
    /// <summary>
    /// Gear sets named by the hand of their pinion.
    /// </summary>
    public static class GearSetType
    {
        public const Hand LeftPin = Hand.Left;

        public const Hand RightPin = Hand.Right;
    }
}

/*
 * Mutable integer interval whose bounds both count as inside. Nothing keeps Min at or below Max,
 * and when Min exceeds Max, Contains is false for every value.
 */
namespace CALLEMEX.MathUtility
{
    public class IntRange
    {
        public IntRange(int min, int max)
        {
            Min = min;
            Max = max;
        }

        public int Min { get; set; }

        public int Max { get; set; }

        public bool Contains(int value) => value >= Min && value <= Max;

        public override string ToString() => $"[{Min}, {Max}]";
    }
}

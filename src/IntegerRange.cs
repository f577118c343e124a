using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    public class IntegerRange : IntRange
    {
        public IntegerRange(int min, int max)
            : base(min, max)
        {
        }
    }
}

/*
 * Tests evenness by the low bit, which also holds for negatives: -3 & 1 is 1.
 */
namespace CALLEMEX
{
    public static class IntegerHelper
    {
        public static bool IsEven(int value) => (value & 1) == 0;
    }
}

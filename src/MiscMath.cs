/*
 * Combines hash codes: start at 17, then multiply by 31 and add each code, wrapping on overflow.
 */
namespace CALLEMEX
{
    public static class MiscMath
    {
        public static int GetHashCode(params int[] hashCodes)
        {
            unchecked
            {
                int hash = 17;
                // Order matters: (1, 2) gives 528 and then 16370, (2, 1) gives 16400, and no codes
                // at all give 17.
                foreach (int code in hashCodes)
                    hash = hash * 31 + code;
                return hash;
            }
        }
    }
}

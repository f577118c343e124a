namespace CALLEMEX
{
    public static class FLUG
    {
        /// <summary>
        /// True when the two values are equal within the default relative and absolute tolerance.
        /// </summary>
        public static bool AX(this double P, double TT) => XBP.UD(P, TT);
    }
}

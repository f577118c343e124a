namespace CALLEMEX
{
    public static class UnitConstants
    {
        /// <summary>
        /// Pounds per square inch in one megapascal (1 psi = 6894.757293168 Pa).
        /// </summary>
        public const double PSIPerMPa = 1e6 / 6894.757293168;
    }
}

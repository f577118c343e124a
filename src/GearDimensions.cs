namespace CALLEMEX
{
    /// <summary>
    /// Reference sizes of gear dimensions.
    /// </summary>
    public static class GearDimensions
    {
        // The unit length that small tool dimensions are given relative to (1 mm), and the least
        // step by which one height is kept below another.
        public const double PNT = 1e-3;
    }
}

namespace CALLEMEX
{
    /// <summary>
    /// The unit settings that choose between the metric and the imperial material databases.
    /// </summary>
    public sealed class UnitConversionBase
    {
        public static UnitConversionBase Instance { get; } = new UnitConversionBase();

        public bool FirstPublicized { get; set; }

        public bool SecondPublicized { get; set; }
    }
}

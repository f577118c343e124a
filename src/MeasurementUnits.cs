namespace CALLEMEX
{
    /// <summary>
    /// The measured quantities of <see cref="SCV"/> under their readable names.
    /// </summary>
    public static class MeasurementUnits
    {
        public static GFV Length => SCV.SD;

        public static GFV Number => SCV.LU;
    }
}

namespace CALLEMEX
{
    // Imported KIMoS/GEMS data (KimosXmlData): the imported tooth thickness factor.
    public sealed class KimosThicknessData
    {
        public double ThicknessFactor { get; set; } = double.NaN;
    }
}

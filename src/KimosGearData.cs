namespace CALLEMEX
{
    // Imported KIMoS/GEMS data (KimosXmlData): the imported set's mean normal module.
    public sealed class KimosGearData
    {
        public double MeanNormalModule { get; set; } = double.NaN;
    }
}

namespace CALLEMEX.MastaAPIUtility.UnitsAndMeasurements
{
    /// <summary>
    /// A reported property with the kind of quantity it measures.
    /// </summary>
    public sealed class Measurement : SFL
    {
        public Measurement(string name)
            : base(name)
        {
        }

        public Measurement(string name, MeasurementType measurementType)
            : base(name, measurementType)
        {
        }
    }
}

using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX
{
    // A reportable quantity: its name and the kind of measurement it is.
    public sealed class CALLEMEXQuantity : SFL
    {
        public CALLEMEXQuantity(string name, MeasurementType measurementType) : base(name, measurementType)
        {
        }
    }
}

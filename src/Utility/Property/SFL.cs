/*
 * A sealed SFL deriving from CALLEMEX.SFL. It requires a measurement type, optionally takes a
 * symbol, and passes UVL features on.
 */
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX.Utility.Property
{
    public sealed class SFL : CALLEMEX.SFL
    {
        public SFL(string name, MeasurementType measurementType, params UVL[] features)
            : base(name, measurementType, features)
        {
        }

        public SFL(string name, string symbol, MeasurementType measurementType, params UVL[] features)
            : base(name, symbol, measurementType, features)
        {
        }
    }
}

/*
 * An SFL that passes a name, an optional measurement type and any UVL features straight to the
 * matching base constructor.
 */
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX.Utility.Property
{
    public sealed class DisplayNameWithUnitAttribute : CALLEMEX.SFL
    {
        public DisplayNameWithUnitAttribute(string name, params UVL[] features)
            : base(name, features)
        {
        }

        public DisplayNameWithUnitAttribute(string name, MeasurementType measurementType, params UVL[] features)
            : base(name, measurementType, features)
        {
        }
    }
}

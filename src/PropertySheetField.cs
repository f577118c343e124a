using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX
{
    /// <summary>
    /// A property shown on a property sheet; HideName shows the value without its label.
    /// </summary>
    public sealed class PropertySheetField : SFL
    {
        public PropertySheetField(string name, params UVL[] features) : base(name, features)
        {
        }

        public PropertySheetField(string name, MeasurementType measurementType, params UVL[] features) : base(name, measurementType, features)
        {
        }

        public bool HideName { get; set; }
    }
}

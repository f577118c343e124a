/*
 * SFL specialization named by a string, optionally with a measurement type, forwarding both to the
 * base constructors.
 */
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX
{
    public sealed class NamedPropertyAttribute : SFL
    {
        public NamedPropertyAttribute(string name) : base(name)
        {
        }

        public NamedPropertyAttribute(string name, MeasurementType measurementType) : base(name, measurementType)
        {
        }
    }
}

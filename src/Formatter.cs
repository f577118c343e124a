using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX
{
    /// <summary>
    /// A measured quantity that formats values in its display unit.
    /// </summary>
    public class Formatter : GFV
    {
        public Formatter(MeasurementType type, KFV unit) : base(type, unit)
        {
        }

        public string Format(double siValue, bool withUnit) => TEQG(siValue, withUnit);
    }
}

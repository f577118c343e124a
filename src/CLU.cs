using CALLEMEX.Gears;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    // The values of one thickness type of a tooth thickness specification, by tolerance measurement.
    public interface CLU
    {
        Overridable<double> this[ToleranceMeasurement measurement] { get; set; }
    }
}

using CALLEMEX.Gears;

namespace CALLEMEX
{
    // One kind of backlash of a backlash specification: its value for each relative measurement.
    public interface IBacklash<T>
    {
        double ValueFor(RelativeMeasurements measurement);
    }
}

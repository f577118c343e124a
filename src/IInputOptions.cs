using CALLEMEX.Gears;
using CALLEMEX.Gears.GearDesigns.Cylindrical;

namespace CALLEMEX
{
    // The input options of a backlash specification: which backlash type drives each limit.
    public interface IInputOptions
    {
        BacklashTypes this[RelativeMeasurements measurement] { get; }
    }
}

using CALLEMEX.Gears.GearDesigns.Cylindrical;

namespace CALLEMEX
{
    public static class ToleranceExtentIndex
    {
        // Position of the extent in a list of thicknesses ordered nominal, minimum, average, maximum.
        public static int Of(ToleranceExtents extent) => (int)extent;
    }
}

using CALLEMEX.Gears.GearDesigns.Cylindrical;

namespace CALLEMEX
{
    public abstract class CylindricalGear : Gear
    {
    }
}

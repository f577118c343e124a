/*
 * Exposes one cylindrical gear through a read-only Gear property.
 */
namespace CALLEMEX
{
    public interface ICylindricalGearDesign
    {
        CylindricalGear Gear { get; }
    }
}

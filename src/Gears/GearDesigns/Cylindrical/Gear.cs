/*
 * Declares an abstract base type with no members, usable only through subclasses.
 */
namespace CALLEMEX.Gears.GearDesigns.Cylindrical
{
    public abstract class Gear
    {
    }
}

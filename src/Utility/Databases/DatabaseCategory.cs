/*
 * Database categories, numbered in declaration order from System at 0.
 */
namespace CALLEMEX.Utility.Databases
{
    public enum DatabaseCategory
    {
        System,
        Resources,
        Material,
        Materials,
        GearMaterials,
        RawMaterial,
        GearProperties,
        Operational,
        Bevel,
        CylindricalCutters
    }
}

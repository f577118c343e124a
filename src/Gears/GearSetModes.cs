/*
 * The modes a gear set can be in, from design through micro-geometry and manufacturing to LTCA.
 */
namespace CALLEMEX.Gears
{
    public enum GearSetModes
    {
        Design,
        MicroGeometry,
        MicroGeometryAdvancedLTCA,
        CylindricalManufacturingPowerFlow,
        CylindricalManufacturingStaticAnalysis,
        BevelBlank,
        BevelManufacturing,
        BevelLTCA
    }
}

using CALLEMEX.Gears.GearDesigns.Cylindrical;

namespace CALLEMEX
{
    // The options of a gear set's manufacturing configuration setup that each gear's setup follows.
    public interface ICylindricalManufacturingSetupOptions
    {
        CreateNewSuitableCutterOption CreateNewSuitableCutters { get; }

        CreateNewSuitableCutterOption UseAsDesignModeGeometry { get; }
    }
}

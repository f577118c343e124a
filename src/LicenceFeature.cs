/*
 * Lists the licensable features as enum values. LicenceFeatureNames returns these member names
 * unchanged as the feature names.
 */
namespace CALLEMEX
{
    public enum LicenceFeature
    {
        CylindricalHobbing,
        CylindricalShaping,
        FormWheelGrinderDesign,
        FormWheelGrindingProcessSimulation,
        HobDesign,
        PlungeShaving,
        ShaperCutterDesign,
        ShaperDesign,
        ShapingProcessSimulation,
        ShaverDesign,
        WormGrinderDesign
    }
}

/*
 * Lists the ways a coefficient of friction can be obtained: named methods and standards, gear
 * micro-geometry, or a user-specified value.
 */
namespace CALLEMEX.Gears
{
    public enum CoefficientOfFrictionCalculationMethod
    {
        BenedictAndKelley,
        DrozdovAndGavrikov,
        GearMicroGeometry,
        ISO14179Part1,
        ISO14179Part1WithSurfaceRoughness,
        ISO14179Part2,
        ISO14179Part2MartinsModification,
        ISOTC60,
        Misharin,
        OdonoghueAndCameron,
        UserSpecified,
    }
}

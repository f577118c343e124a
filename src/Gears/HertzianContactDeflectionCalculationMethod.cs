/*
 * Lists the methods available for calculating Hertzian contact deflection.
 */
namespace CALLEMEX.Gears
{
    public enum HertzianContactDeflectionCalculationMethod
    {
        HoupertVersion1,
        HoupertVersion2,
        ModifiedPalmgren,
        Palmgren,
        SimplifiedWeber,
        Weber,
    }
}

/*
 * Enum of three licensable rating features.
 */
namespace CALLEMEX
{
    public enum LicenseFeature
    {
        AGMAScuffing,
        ISOAndDINScuffing,
        Micropitting
    }
}

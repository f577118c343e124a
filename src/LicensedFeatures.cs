/*
 * Enum holding a single licensed feature.
 */
namespace CALLEMEX
{
    public enum LicensedFeatures
    {
        AdvancedLTCA
    }
}

/*
 * Supplies one shared instance that names a feature by its enum member name.
 */
namespace CALLEMEX
{
    public class LicenceFeatureNames
    {
        public static LicenceFeatureNames Instance { get; } = new LicenceFeatureNames();

        public string GetName(LicenceFeature feature) => feature.ToString();
    }
}

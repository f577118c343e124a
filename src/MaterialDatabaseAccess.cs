/*
 * Picks the material database for the current unit settings: the metric one if either flag on
 * UnitConversionBase.Instance is set, otherwise the imperial one. The choice is made again on
 * every read.
 */
using CALLEMEX.Utility;

namespace CALLEMEX
{
    using CALLEMEX.Utility.Databases;

    public static class MaterialDatabaseAccess
    {
        public static ICylindricalGearMaterialDatabase Database
        {
            get
            {
                if (UnitConversionBase.Instance.FirstPublicized || UnitConversionBase.Instance.SecondPublicized)
                    return MetricAccess.Instance;

                return ImperialAccess.Instance;
            }
        }
    }
}

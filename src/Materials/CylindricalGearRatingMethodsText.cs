using System.Collections.Concurrent;

namespace CALLEMEX.Materials
{
    // The names of the cylindrical gear rating methods, worked out once each.
    public static class CylindricalGearRatingMethodsText
    {
        private static readonly ConcurrentDictionary<CylindricalGearRatingMethods, string> names =
            new ConcurrentDictionary<CylindricalGearRatingMethods, string>();

        public static string ToStringCached(this CylindricalGearRatingMethods P) => names.GetOrAdd(P, JMV.ZT);
    }
}

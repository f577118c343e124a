namespace CALLEMEX.Materials
{
    // The names of the cylindrical gear rating methods, worked out once each.
    public static class CylindricalGearRatingMethodsText
    {
        public static string ToStringCached(this CylindricalGearRatingMethods P) => JMV.ToStringCached(P);
    }
}

using System.Collections.Generic;

namespace CALLEMEX.Gears.GearDesigns.Cylindrical.MicroGeometry
{
    // Contact result types grouped by the standard or output that produces them.
    public static class ContactResultTypeGroups
    {
        public static IEnumerable<ContactResultType> ISO13989ScuffingTypes() => new[]
        {
            ContactResultType.ISO13989ScuffingFlashTemperature,
            ContactResultType.ISO13989ScuffingContactTemperature,
            ContactResultType.ISO13989ScuffingSafetyFactor
        };

        public static IEnumerable<ContactResultType> AGMA925ScuffingTypes() => new[]
        {
            ContactResultType.AGMA925ScuffingFlashTemperature,
            ContactResultType.AGMA925ScuffingContactTemperature,
            ContactResultType.AGMA925ProbabilityOfScuffing
        };

        public static IEnumerable<ContactResultType> DIN3990ScuffingTypes() => new[]
        {
            ContactResultType.DIN3990ScuffingFlashTemperature,
            ContactResultType.DIN3990ScuffingContactTemperature,
            ContactResultType.DIN3990ScuffingSafetyFactor
        };

        // The gaps between flanks come from the loaded tooth contact of a mesh, which a micro
        // geometry rating output does not carry.
        public static IEnumerable<ContactResultType> MicroGeometryRatingExcludedTypes() => new[]
        {
            ContactResultType.GapBetweenLoadedFlanksTransverse,
            ContactResultType.GapBetweenUnloadedFlanksTransverse
        };
    }
}

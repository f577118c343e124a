using System.Collections.Generic;
using CALLEMEX.Gears.LTCA;

namespace CALLEMEX.Gears.GearDesigns.Cylindrical.MicroGeometry
{
    // Contact result types grouped by the standard or output that produces them; the scuffing
    // groups are those of ContactResultTypeExtensions.
    public static class ContactResultTypeGroups
    {
        public static IEnumerable<ContactResultType> ISO13989ScuffingTypes() => ContactResultTypeExtensions.ISO13989ScuffingTypes();

        public static IEnumerable<ContactResultType> AGMA925ScuffingTypes() => ContactResultTypeExtensions.AGMA925ScuffingTypes();

        public static IEnumerable<ContactResultType> DIN3990ScuffingTypes() => ContactResultTypeExtensions.DIN3990ScuffingTypes();

        // The gaps between flanks come from the loaded tooth contact of a mesh, which a micro
        // geometry rating output does not carry.
        public static IEnumerable<ContactResultType> MicroGeometryRatingExcludedTypes() => new[]
        {
            ContactResultType.GapBetweenLoadedFlanksTransverse,
            ContactResultType.GapBetweenUnloadedFlanksTransverse
        };
    }
}

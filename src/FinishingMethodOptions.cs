/*
 * Uses reflection to find every CylindricalMftFinishingMethods value whose enum field carries
 * ObsoleteAttribute. The sequence is lazy, so the enum is scanned again each time it is
 * enumerated, and an empty result means no value is marked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CALLEMEX.Gears.Manufacturing.Cylindrical;

namespace CALLEMEX
{
    public static class FinishingMethodOptions
    {
        // The finishing methods marked obsolete, which are no longer offered.
        public static IEnumerable<CylindricalMftFinishingMethods> ObsoleteMethods =>
            Enum.GetValues(typeof(CylindricalMftFinishingMethods)).Cast<CylindricalMftFinishingMethods>()
                .Where(m => typeof(CylindricalMftFinishingMethods).GetField(m.ToString()).IsDefined(typeof(ObsoleteAttribute), false));
    }
}

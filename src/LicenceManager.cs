/*
 * Static checks that pass a licence or a feature to the inherited CT.
 */
using System;

namespace CALLEMEX
{
    public class LicenceManager : WOL
    {
        public static bool HasLicence(Enum licence) => CT(licence);

        public static bool HasFeature(Enum feature) => CT(feature);
    }
}

/*
 * Static checks that pass a feature or a module to the inherited CT.
 */
using System;

namespace CALLEMEX
{
    public class Licensing : WOL
    {
        public static bool IsLicensed(Enum feature) => CT(feature);

        public static bool IsAvailable(Enum module) => CT(module);
    }
}

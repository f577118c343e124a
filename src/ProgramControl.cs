/*
 * Exposes WOL's CT check as a public static feature-tier query.
 */
using System;

namespace CALLEMEX
{
    public class ProgramControl : WOL
    {
        public static bool CanUseFeatureTier(Enum feature) => CT(feature);
    }
}

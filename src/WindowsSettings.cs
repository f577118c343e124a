/*
 * A process-wide set of the developer-only features that are switched on. Enabling a feature twice
 * or disabling one that is absent changes nothing, and nothing here stores the set, so every
 * feature starts off.
 */
using System.Collections.Generic;

namespace CALLEMEX
{
    public static class WindowsSettings
    {
        private static readonly HashSet<DeveloperOnlyFeatures> activeDeveloperFunctions = new HashSet<DeveloperOnlyFeatures>();

        public static bool IsDeveloperFunctionActive(DeveloperOnlyFeatures feature) => activeDeveloperFunctions.Contains(feature);

        public static void SetDeveloperFunctionActive(DeveloperOnlyFeatures feature, bool active)
        {
            if (active) activeDeveloperFunctions.Add(feature);
            else activeDeveloperFunctions.Remove(feature);
        }
    }
}

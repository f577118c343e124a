/*
 * Keeps the switched-on features in one static HashSet shared by the whole process. IsOn tests
 * whether a feature is in the set, and Set adds or removes it, so repeating the same call changes
 * nothing.
 */
using System.Collections.Generic;

namespace CALLEMEX
{
    // Features that are switched off unless switched on.
    public static class FeatureSwitches
    {
        private static readonly HashSet<FeatureSwitch> switchedOn = new HashSet<FeatureSwitch>();

        public static bool IsOn(FeatureSwitch feature) => switchedOn.Contains(feature);

        public static void Set(FeatureSwitch feature, bool on)
        {
            if (on)
                switchedOn.Add(feature);
            else
                switchedOn.Remove(feature);
        }
    }
}

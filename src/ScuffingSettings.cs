/*
 * Holds three independent switches for the scuffing standards, persisted under BJV names and
 * shared through SharedSettingsStore; only ISO 13989 starts on.
 */
using CALLEMEX.Utility;

namespace CALLEMEX
{
    // Which standard the scuffing results of a loaded tooth contact analysis follow:
    // ISO/TR 13989, DIN 3990 or AGMA 925.
    public sealed class ScuffingSettings : CALLEMEXSharedSettings
    {
        [BJV("UseISO13989")]
        private bool useISO13989 = true;

        [BJV("UseDIN3990")]
        private bool useDIN3990;

        [BJV("UseAGMA925")]
        private bool useAGMA925;

        public static ScuffingSettings Current => SharedSettingsStore.Current.Get<ScuffingSettings>();

        public bool UseISO13989
        {
            get => useISO13989;
            set => Set(ref useISO13989, value);
        }

        public bool UseDIN3990
        {
            get => useDIN3990;
            set => Set(ref useDIN3990, value);
        }

        public bool UseAGMA925
        {
            get => useAGMA925;
            set => Set(ref useAGMA925, value);
        }

        /// <summary>
        /// Raises OnPropertyChanged only on a real change; switching one standard on doesn't clear
        /// the others, so several or none may be set.
        /// </summary>
        private void Set(ref bool field, bool value)
        {
            if (field == value)
                return;
            field = value;
            OnPropertyChanged(DefaultUpdateRequirement);
        }
    }
}

namespace CALLEMEX
{
    // The store of shared settings (HQV), under the names the settings classes use.
    public static class SharedSettingsStore
    {
        public static HQV Current => HQV.AHQG;

        public static T Get<T>(this HQV store) where T : class => store.GT<T>();
    }
}

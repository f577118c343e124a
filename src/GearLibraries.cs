namespace CALLEMEX
{
    // The gear libraries' shared objects: one design settings object of each type.
    public static class GearLibraries
    {
        public static HQV TypeToDesignSettingsDictionary { get; } = new HQV();
    }
}

/*
 * Lists developer-only features; its one member concerns plunge shaving from the shaving menu
 * option.
 */
namespace CALLEMEX
{
    public enum DeveloperOnlyFeatures
    {
        AllowPlungeShavingWithShavingMenuOption
    }
}

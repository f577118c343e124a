namespace CALLEMEX.UtilityGUI
{
    // A folder of resources within an assembly.
    public sealed class ResourceLocation
    {
        public ResourceLocation(string folder)
        {
            Folder = folder;
        }

        public string Folder { get; }
    }
}

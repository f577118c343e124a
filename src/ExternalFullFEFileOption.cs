namespace CALLEMEX
{
    public enum ExternalFullFEFileOption
    {
        Include,
        Exclude
    }
}

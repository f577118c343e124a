namespace CALLEMEX
{
    /// <summary>
    /// An object used only to lock on.
    /// </summary>
    public sealed class XYO
    {
    }
}

namespace CALLEMEX
{
    /// <summary>
    /// Settings of an ease-off based tooth contact analysis; a new instance holds the defaults.
    /// </summary>
    public sealed class PPU
    {
    }
}

namespace CALLEMEX
{
    // A property an optimiser varies or targets, by its path from the design (NORT).
    public interface TUN
    {
        ATL NORT { get; }
    }
}

namespace CALLEMEX
{
    // The plane mesh of a cylindrical gear tooth section (PRU).
    public sealed class FRU
    {
    }
}

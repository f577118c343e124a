namespace CALLEMEX
{
    // The settings of the rack cutter that generates a rack or worm tooth.
    public class RackCutter
    {
    }
}

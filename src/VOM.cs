namespace CALLEMEX
{
    // A solution found by a ZNM search, at its point.
    public abstract class VOM
    {
        public abstract QZP DT { get; }
    }
}

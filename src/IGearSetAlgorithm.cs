namespace CALLEMEX
{
    /// <summary>
    /// An algorithm of a gear set that keeps results read from the Gleason CAGE link.
    /// </summary>
    public interface IGearSetAlgorithm
    {
        void RefreshCage();
    }
}

namespace CALLEMEX
{
    /// <summary>
    /// A suggestion offered with a status message.
    /// </summary>
    public interface SPV
    {
        bool WXY { get; }
    }
}

namespace CALLEMEX
{
    /// <summary>
    /// An item that a database holds.
    /// </summary>
    public interface LTW
    {
    }
}

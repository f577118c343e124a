namespace CALLEMEX
{
    /// <summary>
    /// An item that a design takes from a database, e.g. its material or lubricant.
    /// </summary>
    public interface YTW
    {
    }
}

namespace CALLEMEX
{
    /// <summary>
    /// A design that holds FE models.
    /// </summary>
    public interface WPV
    {
    }
}

namespace CALLEMEX
{
    /// <summary>
    /// An object whose properties are named through expressions.
    /// </summary>
    public interface TXL
    {
    }
}

namespace CALLEMEX
{
    /// <summary>
    /// Marks an object whose state is stored, e.g. in a file or as the state to restore.
    /// </summary>
    public interface QUL
    {
    }
}

namespace CALLEMEX
{
    /// <summary>
    /// An object whose [Persistence] members are saved and read back as a T.
    /// </summary>
    public interface IPersistable<T>
    {
    }
}

namespace CALLEMEX
{
    /// <summary>
    /// Marks a component of the given type, so that it can be found among components by type.
    /// </summary>
    public interface ITypedComponent<T>
    {
    }
}

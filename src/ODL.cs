namespace CALLEMEX
{
    /// <summary>
    /// Marks a set of input data of type T that the user edits and that is stored with its owner.
    /// </summary>
    public interface ODL<T> where T : ODL<T>
    {
    }
}

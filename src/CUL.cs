namespace CALLEMEX
{
    /// <summary>
    /// Marks a kind of model object; no member is used through it.
    /// </summary>
    public interface CUL
    {
    }
}

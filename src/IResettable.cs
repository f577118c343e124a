namespace CALLEMEX
{
    /// <summary>
    /// An object whose calculated results can be cleared.
    /// </summary>
    public interface IResettable
    {
        void Reset();
    }
}

namespace CALLEMEX
{
    /// <summary>
    /// A gear material database.
    /// </summary>
    public abstract class MIP<T> : OGW<T> where T : class, new()
    {
        protected MIP()
        {
        }

        protected MIP(MIP<T> other) : base(other)
        {
        }
    }
}

namespace CALLEMEX
{
    /// <summary>
    /// A cylindrical gear material database.
    /// </summary>
    public abstract class IZG<T> : MIP<T> where T : class, new()
    {
        protected IZG()
        {
        }

        protected IZG(IZG<T> other) : base(other)
        {
        }
    }
}

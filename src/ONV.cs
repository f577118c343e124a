namespace CALLEMEX
{
    /// <summary>
    /// The record of a whole number that changed.
    /// </summary>
    public abstract class ONV : EOV<int>
    {
        protected ONV()
        {
        }

        protected ONV(DDL target, int oldValue, int newValue)
            : base(target, oldValue, newValue)
        {
        }
    }
}

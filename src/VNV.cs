namespace CALLEMEX
{
    /// <summary>
    /// The record of a number that changed.
    /// </summary>
    public abstract class VNV : EOV<double>
    {
        protected VNV()
        {
        }

        protected VNV(DDL target, double oldValue, double newValue)
            : base(target, oldValue, newValue)
        {
        }
    }
}

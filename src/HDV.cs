namespace CALLEMEX
{
    /// <summary>
    /// The reportable object base under the name that most of the model uses.
    /// </summary>
    public abstract class HDV : Utility.DynamicReportablePropertyCached
    {
        /// <summary>
        /// Tells the watchers that the object has changed, e.g. once new results are stored.
        /// </summary>
        protected void BFV() => OnChanged();
    }
}

namespace CALLEMEX
{
    /// <summary>
    /// The reportable object base under the name that most of the model uses.
    /// </summary>
    public abstract class HDV : Utility.DynamicReportablePropertyCached
    {
        /// <summary>
        /// Tells the watchers that the object has changed, e.g. once new results are stored. The
        /// object's own cache is left alone: its invalidation (IOO) calls this.
        /// </summary>
        protected void BFV() => Changed?.Invoke(this, System.EventArgs.Empty);
    }
}

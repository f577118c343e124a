namespace CALLEMEX.Utility
{
    /// <summary>
    /// A model object whose changes are told to those that watch it.
    /// </summary>
    public abstract class CallemexNotifiableObject : DynamicReportablePropertyCached
    {
        /// <summary>
        /// Tells the watchers that the object has changed, e.g. once new results are stored.
        /// </summary>
        protected void BFV() => OnChanged();
    }
}

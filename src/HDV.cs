namespace CALLEMEX
{
    /// <summary>
    /// The reportable object base under the name that most of the model uses.
    /// </summary>
    public abstract class HDV : Utility.DynamicReportablePropertyCached
    {
    }
}

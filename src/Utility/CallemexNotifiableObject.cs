namespace CALLEMEX.Utility
{
    public abstract class CallemexNotifiableObject : DynamicReportablePropertyCached
    {
    }
}

namespace CALLEMEX
{
    /// <summary>
    /// Marks an object whose properties are reported.
    /// </summary>
    public interface IReportable
    {
    }
}

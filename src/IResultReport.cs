namespace CALLEMEX
{
    /// <summary>
    /// An object that gives a report of its results.
    /// </summary>
    public interface IResultReport
    {
        ReportInfo ReportData { get; }
    }
}

/*
 * Member-less interface for the report a CustomTable belongs to.
 */
namespace CALLEMEX.Utility.Report
{
    public interface IReport
    {
    }
}

/*
 * Enumeration with no named members; ReportedProperty keeps arrays of it as options.
 */
namespace CALLEMEX
{
    public enum ReportOption
    {
    }
}

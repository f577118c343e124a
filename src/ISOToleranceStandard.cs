/*
 * Chooses an ISO 1328 edition or Automatic, each value carrying a display description.
 */
namespace CALLEMEX
{
    using System.ComponentModel;

    public enum ISOToleranceStandard
    {
        [Description("Automatic")]
        Automatic,
        [Description("ISO 1328:1995")]
        ISO13281995,
        [Description("ISO 1328:2013")]
        ISO13282013
    }
}

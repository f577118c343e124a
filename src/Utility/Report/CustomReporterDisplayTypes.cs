/*
 * Kinds of display a custom report item can be shown as.
 */
namespace CALLEMEX.Utility.Report
{
    public enum CustomReporterDisplayTypes
    {
        Input,
        Result,
        GearData,
        PropertyGrid,
        RateableDataItem,
        Open3DViewer,
    }
}

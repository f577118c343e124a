/*
 * The two alignments, First or Second, a chart axis can take.
 */
namespace CALLEMEX.UtilityGUI.Charts
{
    public enum ChartAxisAlignment
    {
        First,
        Second
    }
}

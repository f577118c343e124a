/*
 * Directions a chart legend may expand in: rows only or columns only.
 */
namespace CALLEMEX.UtilityGUI.Charts
{
    public enum LegendExpandMode
    {
        RowsOnly,
        ColsOnly
    }
}

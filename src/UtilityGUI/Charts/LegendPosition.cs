namespace CALLEMEX.UtilityGUI.Charts
{
    // Where a chart's legend is docked.
    public enum LegendPosition
    {
        Right,
        Bottom
    }
}

namespace CALLEMEX.UtilityGUI.Charts
{
    /// <summary>
    /// The shape the points of a plotted line are marked with.
    /// </summary>
    public enum CALLEMEXChartPointShape
    {
        None
    }
}

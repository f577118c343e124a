namespace CALLEMEX.UtilityGUI.Charts
{
    /// <summary>
    /// A chart control shown on screen.
    /// </summary>
    public class MathChartControl : MathChartBaseControl
    {
    }
}

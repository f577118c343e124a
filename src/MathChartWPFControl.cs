namespace CALLEMEX
{
    /// <summary>
    /// A chart control for drawing off screen.
    /// </summary>
    public class MathChartWPFControl : MathChartBaseControl
    {
        public void SetChartHeader(string P) => SetChartHeader(P, true);
    }
}

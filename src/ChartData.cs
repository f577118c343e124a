namespace CALLEMEX
{
    /// <summary>
    /// The points of a curve as a chart shows them and its user edits them (a profile
    /// modification's measured data); the chart's display options are not held, nothing renders.
    /// </summary>
    public sealed class ChartData
    {
        public ChartData(CEN values, params object[] displayOptions)
        {
            Values = values;
        }

        public CEN Values { get; }
    }
}

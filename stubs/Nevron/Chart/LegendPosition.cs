// Stand-in for Nevron.Chart.LegendPosition of the Nevron chart library: where a legend docks.
namespace Nevron.Chart
{
    public enum LegendPosition
    {
        Right,
        Bottom
    }
}

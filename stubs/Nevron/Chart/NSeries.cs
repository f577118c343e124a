// Stand-in for Nevron.Chart.NSeries of the Nevron chart library: the base of the chart series.
namespace Nevron.Chart
{
    public abstract class NSeries
    {
    }
}

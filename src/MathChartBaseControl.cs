namespace CALLEMEX
{
    public class MathChartBaseControl
    {
    }
}

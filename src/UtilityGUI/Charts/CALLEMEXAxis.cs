/*
 * Chart axes, sides, planes and other chart parts that const lines and annotations name.
 */
namespace CALLEMEX.UtilityGUI.Charts
{
    public enum CALLEMEXAxis
    {
        XAxis,
        YAxis,
        OtherYAxis,
        Bottom,
        Left,
        Right,
        Legend,
        AxisMin,
        AxisMax,
        Primary,
        Primary3,
        XY,
        YZ,
        I,
        CHART_X_RULER,
        CHART_Y_RULER
    }
}

namespace CALLEMEX
{
    // The shape of a mark in a chart legend, by the number the chart library gives the shape
    // (callers pass the number, e.g. (LegendMarkShape)7).
    public enum LegendMarkShape
    {
    }
}

namespace CALLEMEX
{
    // Something that can be rendered as a picture, such as a drawing or a chart.
    public interface FZV
    {
    }
}

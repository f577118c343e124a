namespace CALLEMEX
{
    public class DrawingOption
    {
    }
}

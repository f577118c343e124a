namespace CALLEMEX
{
    public class UGL
    {
    }
}

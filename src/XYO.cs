namespace CALLEMEX
{
    public sealed class XYO
    {
    }
}

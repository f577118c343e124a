namespace CALLEMEX
{
    public sealed class YJM
    {
    }
}

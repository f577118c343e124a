namespace CALLEMEX
{
    public class LZM
    {
    }
}

namespace CALLEMEX
{
    public class WTL
    {
    }
}

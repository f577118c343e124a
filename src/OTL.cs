namespace CALLEMEX
{
    public class OTL
    {
    }
}

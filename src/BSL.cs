namespace CALLEMEX
{
    public class BSL
    {
    }
}

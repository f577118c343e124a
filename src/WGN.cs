namespace CALLEMEX
{
    public class WGN
    {
    }
}

namespace CALLEMEX
{
    public class GFV
    {
    }
}

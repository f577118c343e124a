namespace CALLEMEX
{
    public class ETE
    {
    }
}

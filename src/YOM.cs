namespace CALLEMEX
{
    public class YOM
    {
    }
}

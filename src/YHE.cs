namespace CALLEMEX
{
    public class YHE
    {
    }
}

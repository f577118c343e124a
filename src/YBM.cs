namespace CALLEMEX
{
    public class YBM
    {
    }
}

namespace CALLEMEX
{
    public class TBM
    {
    }
}

namespace CALLEMEX
{
    public class EBM
    {
    }
}

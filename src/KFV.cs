namespace CALLEMEX
{
    public class KFV
    {
    }
}

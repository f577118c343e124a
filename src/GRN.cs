namespace CALLEMEX
{
    public class GRN
    {
    }
}

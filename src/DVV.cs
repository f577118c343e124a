namespace CALLEMEX
{
    public class DVV
    {
    }
}

namespace CALLEMEX
{
    public class NTW
    {
    }
}

namespace CALLEMEX
{
    public class CEN
    {
    }
}

namespace CALLEMEX
{
    public class VYM
    {
    }
}

namespace CALLEMEX
{
    public class LYM
    {
    }
}

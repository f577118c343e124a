namespace CALLEMEX
{
    public class FZV
    {
    }
}

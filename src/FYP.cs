namespace CALLEMEX
{
    public class FYP
    {
    }
}

namespace CALLEMEX
{
    public class NAP
    {
    }
}

namespace CALLEMEX
{
    public class JQG
    {
    }
}

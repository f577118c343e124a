namespace CALLEMEX
{
    public class COM
    {
    }
}

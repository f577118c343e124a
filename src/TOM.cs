namespace CALLEMEX
{
    public class TOM
    {
    }
}

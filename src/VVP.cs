namespace CALLEMEX
{
    public class VVP
    {
    }
}

namespace CALLEMEX
{
    public class IZM
    {
    }
}

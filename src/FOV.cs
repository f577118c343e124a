namespace CALLEMEX
{
    public class FOV
    {
    }
}

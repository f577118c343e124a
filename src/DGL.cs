namespace CALLEMEX
{
    public class DGL
    {
    }
}

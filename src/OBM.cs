namespace CALLEMEX
{
    public class OBM
    {
    }
}

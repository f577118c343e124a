namespace CALLEMEX
{
    public class GRM
    {
    }
}

namespace CALLEMEX
{
    public abstract class TYD
    {
    }
}

namespace CALLEMEX
{
    public abstract class HRG
    {
    }
}

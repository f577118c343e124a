namespace CALLEMEX
{
    public abstract class RJD
    {
    }
}

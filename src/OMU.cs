namespace CALLEMEX
{
    public abstract class OMU<P, TT>
    {
    }
}

namespace CALLEMEX
{
    public abstract class MJU<P, TT>
    {
    }
}

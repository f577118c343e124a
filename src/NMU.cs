namespace CALLEMEX
{
    public abstract class NMU<P, TT>
    {
    }
}

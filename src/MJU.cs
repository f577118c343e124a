namespace CALLEMEX
{
    public abstract class MJU<T0, T1>
    {
    }
}

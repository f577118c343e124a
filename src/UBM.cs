namespace CALLEMEX
{
    public interface UBM
    {
    }
}

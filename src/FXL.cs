namespace CALLEMEX
{
    public interface FXL
    {
    }
}

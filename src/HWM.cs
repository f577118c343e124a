namespace CALLEMEX
{
    public class HWM
    {
    }
}

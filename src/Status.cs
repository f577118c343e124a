namespace CALLEMEX
{
    public class Status : HAL
    {
    }
}

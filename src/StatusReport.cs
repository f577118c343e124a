namespace CALLEMEX
{
    public class StatusReport : HAL
    {
    }
}

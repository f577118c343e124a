namespace CALLEMEX
{
    public class DesignValidityStatus : HAL
    {
    }
}

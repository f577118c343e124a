namespace CALLEMEX
{
    public class GSM
    {
    }
}

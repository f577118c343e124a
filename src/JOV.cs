namespace CALLEMEX
{
    public class JOV
    {
    }
}

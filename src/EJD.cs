namespace CALLEMEX
{
    public class EJD
    {
    }
}

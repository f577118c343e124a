namespace CALLEMEX
{
    public class TYP
    {
    }
}

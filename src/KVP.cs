namespace CALLEMEX
{
    public class KVP
    {
    }
}

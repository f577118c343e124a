namespace CALLEMEX
{
    public interface CRM
    {
    }
}

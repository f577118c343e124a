namespace CALLEMEX
{
    // Brings what it shows up to date.
    public interface IRefreshable
    {
        void Refresh(object sender);
    }
}

namespace CALLEMEX
{
    // Tells its watchers when one of its properties has been updated.
    public interface INotifyPropertyUpdated
    {
        event PropertyUpdatedEventHandler PropertyUpdated;
    }
}

namespace CALLEMEX
{
    /// <summary>
    /// The class that a database shows to the user to edit its items.
    /// </summary>
    public interface IBurnishedAPI
    {
    }
}

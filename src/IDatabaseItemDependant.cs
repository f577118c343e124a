namespace CALLEMEX
{
    /// <summary>
    /// An object that uses an item of a database, and follows it when the item is replaced.
    /// </summary>
    public interface IDatabaseItemDependant
    {
        string FullName { get; }

        void ReplaceItem(object oldItem, object newItem);
    }
}

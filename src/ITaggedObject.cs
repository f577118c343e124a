namespace CALLEMEX
{
    // Marks an object that belongs to an owner of type T.
    public interface ITaggedObject<T>
    {
    }
}

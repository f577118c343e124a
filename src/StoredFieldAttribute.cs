/*
 * A BJV subclass that only passes its name string on.
 */
namespace CALLEMEX
{
    public sealed class StoredFieldAttribute : BJV
    {
        public StoredFieldAttribute(string name)
            : base(name)
        {
        }
    }
}

/*
 * A BJV subtype that only passes its name to the BJV constructor.
 */
namespace CALLEMEX
{
    public sealed class XMLPropertyAttribute : BJV
    {
        public XMLPropertyAttribute(string name)
            : base(name)
        {
        }
    }
}

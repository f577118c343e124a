/*
 * A BJV subtype that only passes its name to the BJV constructor.
 */
namespace CALLEMEX
{
    public sealed class XMLAttribute : BJV
    {
        public XMLAttribute(string name)
            : base(name)
        {
        }
    }
}

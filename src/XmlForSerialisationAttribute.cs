/*
 * A BJV subtype that only passes its name to the BJV constructor.
 */
namespace CALLEMEX
{
    public sealed class XmlForSerialisationAttribute : BJV
    {
        public XmlForSerialisationAttribute(string name)
            : base(name)
        {
        }
    }
}

/*
 * A BJV subtype that only passes its name to the BJV constructor.
 */
namespace CALLEMEX
{
    public sealed class XmlSerializedNameAttribute : BJV
    {
        public XmlSerializedNameAttribute(string name)
            : base(name)
        {
        }
    }
}

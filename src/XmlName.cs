namespace CALLEMEX
{
    // The name a saved member is written under.
    public sealed class XmlName : BJV
    {
        public XmlName(string name) : base(name)
        {
        }
    }
}

namespace CALLEMEX.Utility.FileIO
{
    // The name a saved setting is written under.
    public sealed class XmlData : BJV
    {
        public XmlData(string name) : base(name)
        {
        }
    }
}

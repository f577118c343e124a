namespace CALLEMEX
{
    // The name a saved design setting is written under.
    public sealed class BetterXmlSerializable : BJV
    {
        public BetterXmlSerializable(string name) : base(name)
        {
        }
    }
}

namespace CALLEMEX
{
    // The name a saved member of the micro geometry inputs is written under.
    public sealed class BinarySerialisable : BJV
    {
        public BinarySerialisable(string name) : base(name)
        {
        }
    }
}

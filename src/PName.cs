namespace CALLEMEX
{
    // The name of a property, as XML property names are looked up by it.
    public sealed class PName
    {
        public PName(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}

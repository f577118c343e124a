namespace CALLEMEX
{
    /// <summary>
    /// The key of a database item: its name.
    /// </summary>
    public sealed class YGW
    {
        public YGW(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public override bool Equals(object obj) => obj is YGW other && other.Name == Name;

        public override int GetHashCode() => Name == null ? 0 : Name.GetHashCode();

        public override string ToString() => Name;
    }
}

namespace CALLEMEX
{
    /// <summary>
    /// The name of a load case as ratings and reports show it.
    /// </summary>
    public sealed class ROV
    {
        private ROV(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public static ROV JLQG(string name) => new ROV(name);

        public override string ToString() => Name;
    }
}

namespace CALLEMEX
{
    /// <summary>
    /// Names a member that is saved with its object.
    /// </summary>
    public sealed class PersistenceAttribute : BJV
    {
        public PersistenceAttribute(string name) : base(name) { }
    }
}

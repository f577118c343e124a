namespace CALLEMEX.Utility.Databases
{
    /// <summary>
    /// A database whose items are known by the names the user gives them.
    /// </summary>
    public abstract class NamedDatabase<T> : Database<T> where T : class, new()
    {
        protected NamedDatabase()
        {
        }

        protected NamedDatabase(NamedDatabase<T> other) : base(other)
        {
        }
    }
}

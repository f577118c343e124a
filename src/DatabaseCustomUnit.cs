namespace CALLEMEX
{
    /// <summary>
    /// A unit of measurement that a database adds for its own items.
    /// </summary>
    public abstract class DatabaseCustomUnit
    {
        protected DatabaseCustomUnit(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}

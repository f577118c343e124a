namespace CALLEMEX.Utility.Databases
{
    /// <summary>
    /// A database of named items, whatever the type of its items.
    /// </summary>
    public abstract class Database : CALLEMEXObjectBase
    {
        /// <summary>
        /// The item of the given name, whatever the type of the items; null if there is none.
        /// </summary>
        public object this[string name] => ItemNamed(name);

        protected abstract object ItemNamed(string name);
    }
}

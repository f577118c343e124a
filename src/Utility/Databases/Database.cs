namespace CALLEMEX.Utility.Databases
{
    /// <summary>
    /// A database of named items, whatever the type of its items.
    /// </summary>
    public abstract class Database : CALLEMEXObjectBase
    {
    }
}

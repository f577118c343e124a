namespace CALLEMEX
{
    /// <summary>
    /// The property change that an undoable change undoes, with the text shown for it.
    /// </summary>
    public sealed class UndoContext
    {
        public UndoContext(PropertyChange change, string description)
        {
            Change = change;
            Description = description;
        }

        public PropertyChange Change { get; }

        public string Description { get; }
    }
}

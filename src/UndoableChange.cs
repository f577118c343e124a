namespace CALLEMEX
{
    /// <summary>
    /// A change to a design that can be taken back and made again.
    /// </summary>
    public abstract class UndoableChange : IUndoableCommand
    {
        public abstract void Undo();

        public abstract void Redo();
    }
}

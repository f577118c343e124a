/*
 * A command whose effect can be undone and then redone.
 */
namespace CALLEMEX
{
    public interface IUndoableCommand
    {
        void Undo();

        void Redo();
    }
}

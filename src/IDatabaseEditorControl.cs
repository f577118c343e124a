namespace CALLEMEX
{
    /// <summary>
    /// The control that edits the items of a database.
    /// </summary>
    public interface IDatabaseEditorControl
    {
    }
}

namespace CALLEMEX
{
    /// <summary>
    /// Describes the editor that the user interface shows for a database.
    /// </summary>
    public abstract class EditorDescriptor
    {
    }
}

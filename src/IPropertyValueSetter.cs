namespace CALLEMEX
{
    /// <summary>
    /// An object that sets some of its properties itself; null means the property is not handled.
    /// </summary>
    public interface IPropertyValueSetter
    {
        IUndoableCommand TrySetProperty(PropertyChangeRequest request, object value);
    }
}

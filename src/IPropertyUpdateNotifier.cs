/*
 * Adds nothing to INotifyPropertyUpdated; implementing it only marks a type.
 */
namespace CALLEMEX
{
    public interface IPropertyUpdateNotifier : INotifyPropertyUpdated
    {
    }
}

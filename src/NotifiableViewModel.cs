/*
 * An abstract view model that adds no members to ViewModelBase.
 */
namespace CALLEMEX
{
    public abstract class NotifiableViewModel : ViewModelBase
    {
    }
}

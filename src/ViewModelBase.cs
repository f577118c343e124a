using CALLEMEX.Utility;

namespace CALLEMEX
{
    // A view model: an object of the program whose property changes are told to those that watch it.
    public abstract class ViewModelBase : CALLEMEXObjectBase
    {
    }
}

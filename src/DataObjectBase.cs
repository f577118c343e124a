using CALLEMEX.Utility;

namespace CALLEMEX
{
    // A saved object of a database entry whose changes are told to those that watch it.
    public abstract class DataObjectBase : CallemexNotifiableObject
    {
    }
}

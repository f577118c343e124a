using CALLEMEX.Utility;

namespace CALLEMEX
{
    /// <summary>
    /// An object that is part of a design.
    /// </summary>
    public abstract class DesignObject : CALLEMEXObjectBase
    {
    }
}

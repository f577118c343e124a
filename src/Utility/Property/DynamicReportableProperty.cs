/*
 * An abstract CALLEMEXObjectBase that adds no members of its own.
 */
namespace CALLEMEX.Utility.Property
{
    public abstract class DynamicReportableProperty : CALLEMEXObjectBase
    {
    }
}

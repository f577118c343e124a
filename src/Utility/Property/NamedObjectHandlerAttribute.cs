/*
 * An enum that declares no named members.
 */
namespace CALLEMEX.Utility.Property
{
    public enum NamedObjectHandlerAttribute
    {
    }
}

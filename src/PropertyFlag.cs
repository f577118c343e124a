/*
 * An enumeration declared with no named members at all.
 */
namespace CALLEMEX
{
    public enum PropertyFlag
    {
    }
}

/*
 * An enumeration with a single member, None, at value zero.
 */
namespace CALLEMEX
{
    public enum PropertyRequirements
    {
        None
    }
}

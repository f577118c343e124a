/*
 * An enumeration with a single member, NVH, at value zero.
 */
namespace CALLEMEX
{
    public enum PropertyCategory
    {
        NVH
    }
}

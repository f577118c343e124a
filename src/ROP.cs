/*
 * An enumeration with a single member, Info, at value zero.
 */
namespace CALLEMEX
{
    public enum ROP
    {
        Info
    }
}

/*
 * Declares a delegate type for functions that take no arguments and return an object.
 */
namespace CALLEMEX
{
    public delegate object GXL();
}

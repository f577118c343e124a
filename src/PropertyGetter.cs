/*
 * Another delegate type that takes no arguments and returns an object.
 */
namespace CALLEMEX
{
    public delegate object PropertyGetter();
}

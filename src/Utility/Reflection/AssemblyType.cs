/*
 * Kinds of assembly: Release, Development and Test, numbered 0 to 2.
 */
namespace CALLEMEX.Utility.Reflection
{
    public enum AssemblyType
    {
        Release,
        Development,
        Test
    }
}

using CALLEMEX.Utility.Reflection;

namespace CALLEMEX
{
    /// <summary>
    /// The program's assemblies.
    /// </summary>
    public static class CMV
    {
        public const CallemexAssembly HD = CallemexAssembly.Gears;
    }
}

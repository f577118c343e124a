namespace CALLEMEX
{
    using CALLEMEX.Utility.Reflection;
    using System;
    using System.Diagnostics;
    using System.Linq;
    using System.Reflection;

    /// <summary>
    /// Facts about the program's assemblies.
    /// </summary>
    public static class YHW
    {
        // Every part of the program is built into this assembly.
        private static Assembly Of(CallemexAssembly P) => typeof(YHW).Assembly;

        // The types of the assembly; all of them when TT is set, else the public ones.
        public static Type[] XT(CallemexAssembly P, bool TT) => TT ? Of(P).GetTypes() : Of(P).GetExportedTypes();

        // Test when a test runner loaded the program, Development for a debug build, else the release default.
        public static AssemblyType RT(CallemexAssembly P)
        {
            if (AppDomain.CurrentDomain.GetAssemblies().Any(a => a.GetName().Name.IndexOf("test", StringComparison.OrdinalIgnoreCase) >= 0))
                return AssemblyType.Test;
            var debuggable = Of(P).GetCustomAttribute<DebuggableAttribute>();
            return debuggable != null && debuggable.IsJITOptimizerDisabled ? AssemblyType.Development : default(AssemblyType);
        }
    }
}

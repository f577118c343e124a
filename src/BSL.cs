using System;
using CALLEMEX.Utility.Reflection;

namespace CALLEMEX
{
    // Finds a type by name in one of the program's assemblies, so that assembly need not be referenced.
    public class BSL
    {
        private readonly CallemexAssembly assembly;
        private readonly string typeName;

        public BSL(CallemexAssembly assembly, string typeName)
        {
            this.assembly = assembly;
            this.typeName = typeName;
        }

        // A new editor of the type, or null when its assembly is not there.
        public NTW MT()
        {
            Type type = Type.GetType(typeName + ", CALLEMEX." + assembly, false);
            return type == null ? null : Activator.CreateInstance(type) as NTW;
        }
    }
}

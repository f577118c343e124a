using System;

namespace CALLEMEX.Utility.Reflection
{
    /// <summary>
    /// A type named by its assembly and full name, found only when it is first needed, so that
    /// this assembly holds no compile-time reference to it.
    /// </summary>
    public class TypeReference
    {
        private readonly CallemexAssembly assembly;
        private readonly string typeName;
        private Type type;

        public TypeReference(CallemexAssembly assembly, string typeName)
        {
            this.assembly = assembly;
            this.typeName = typeName;
        }

        public Type Type => type ?? (type = assembly == CallemexAssembly.Gears
            ? typeof(TypeReference).Assembly.GetType(typeName, true)
            : Type.GetType(typeName + ", " + assembly, true));

        public object CreateInstance() => Activator.CreateInstance(Type, true);

        public object Resolve() => CreateInstance();
    }
}

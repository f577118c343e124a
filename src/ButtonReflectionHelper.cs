using CALLEMEX.Utility.Reflection;

namespace CALLEMEX
{
    /// <summary>
    /// A button that opens an editor found by its type name at run time.
    /// </summary>
    public sealed class ButtonReflectionHelper : TypeReference
    {
        public ButtonReflectionHelper(CallemexAssembly assembly, string typeName) : base(assembly, typeName) { }

        public NamedMethodInfo GetMethodInfo() => new NamedMethodInfo(Type.Name, CreateInstance);
    }
}

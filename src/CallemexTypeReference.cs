/*
 * A type reference by assembly and type name, passed unchanged to TypeReference.
 */
using CALLEMEX.Utility.Reflection;

namespace CALLEMEX
{
    public sealed class CallemexTypeReference : TypeReference
    {
        public CallemexTypeReference(CallemexAssembly assembly, string typeName) : base(assembly, typeName) { }
    }
}

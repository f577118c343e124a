/*
 * Refers to a type in an assembly and creates an instance of it as an IBurnishedAPI; the cast
 * throws if the instance is of another type.
 */
using CALLEMEX.Utility.Reflection;

namespace CALLEMEX
{
    public sealed class BurnishedAPIAssemblyName : TypeReference
    {
        public BurnishedAPIAssemblyName(CallemexAssembly assembly, string typeName) : base(assembly, typeName) { }

        public new IBurnishedAPI CreateInstance() => (IBurnishedAPI)base.CreateInstance();
    }
}

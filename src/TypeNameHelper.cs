/*
 * Gives a type's full name, qualified with its assembly when includeAssembly is true.
 */
using System;

namespace CALLEMEX
{
    public static class TypeNameHelper
    {
        public static string GetQualifiedName(Type type, bool includeAssembly) => includeAssembly ? type.AssemblyQualifiedName : type.FullName;
    }
}

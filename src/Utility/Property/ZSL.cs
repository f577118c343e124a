using System;

namespace CALLEMEX.Utility.Property
{
    /// <summary>
    /// The closed type under which a generic class is known, e.g. when it is read from a file.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ZSL : Attribute
    {
        public ZSL(Type type)
        {
            Type = type;
        }

        public Type Type { get; }
    }
}

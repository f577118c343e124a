using System;

namespace CALLEMEX
{
    /// <summary>
    /// Whether the state serializer writes the members of a class.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class WriteStateLoad : Attribute
    {
        public bool Exclude { get; set; }
    }
}

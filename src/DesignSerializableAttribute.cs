using System;

namespace CALLEMEX
{
    /// <summary>
    /// Marks a design class whose named fields are saved with the design.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class DesignSerializableAttribute : Attribute
    {
    }
}

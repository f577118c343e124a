using System;

namespace CALLEMEX
{
    /// <summary>
    /// Marks a class whose objects are parts of a design.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, Inherited = true)]
    public sealed class DesignObjectAttribute : Attribute
    {
    }
}

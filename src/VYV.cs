using System;

namespace CALLEMEX
{
    /// <summary>
    /// Marks a property whose value is a report element, shown as it is rather than as a value.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class VYV : Attribute
    {
    }
}

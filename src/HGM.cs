using System;

namespace CALLEMEX
{
    /// <summary>
    /// Marks a property whose report item is drawn by the report itself (charts) rather than read
    /// from the property's value.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class HGM : Attribute
    {
    }
}

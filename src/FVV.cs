using System;

namespace CALLEMEX
{
    /// <summary>
    /// Marks the property that gives the status of its object.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class FVV : Attribute
    {
    }
}

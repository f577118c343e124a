using System;

namespace CALLEMEX
{
    /// <summary>
    /// Marks a member that is written to and read from XML under its own name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class XmlableMemberAttribute : Attribute
    {
    }
}

using System;

namespace CALLEMEX
{
    /// <summary>
    /// Marks a type whose values are shown to the user by their descriptions.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Enum)]
    public sealed class YEL : Attribute
    {
    }
}

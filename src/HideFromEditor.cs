using System;

namespace CALLEMEX
{
    // A member that property editors do not show.
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class HideFromEditor : Attribute
    {
    }
}

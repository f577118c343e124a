using System;

namespace CALLEMEX
{
    // Marks a saved angle member.
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class YZO : Attribute
    {
    }
}

using System;

namespace CALLEMEX
{
    // Marks a member that is written by hand rather than with the other saved members.
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class XMLIgnore : Attribute
    {
    }
}

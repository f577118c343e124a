using System;

namespace CALLEMEX
{
    // Marks a member that unit changes leave alone.
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class UnitsLifeCycleIgnore : Attribute
    {
    }
}

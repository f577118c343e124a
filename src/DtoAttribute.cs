using System;

namespace CALLEMEX
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Class)]
    public sealed class DtoAttribute : Attribute
    {
    }
}

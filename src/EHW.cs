using System;

namespace CALLEMEX
{
    // Marks a method that changes a database's contents.
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class EHW : Attribute
    {
    }
}

using System;

namespace CALLEMEX
{
    // Marks a class of micro geometry inputs.
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class TUL : Attribute
    {
    }
}

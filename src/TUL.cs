using System;

namespace CALLEMEX
{
    // Marks a reportable type: the same mark as ReportableTypeAttribute, which is sealed.
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class TUL : Attribute
    {
    }
}

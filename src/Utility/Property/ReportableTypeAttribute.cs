/*
 * Marks a class as reportable and optionally records a type in ReportedType, which is null when
 * none is given.
 */
using System;

namespace CALLEMEX.Utility.Property
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ReportableTypeAttribute : Attribute
    {
        public ReportableTypeAttribute()
        {
        }

        public ReportableTypeAttribute(Type reportedType)
        {
            ReportedType = reportedType;
        }

        public Type ReportedType { get; }
    }
}

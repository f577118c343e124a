using System;

namespace CALLEMEX
{
    /// <summary>
    /// Marks a property that is left out of reports.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Method)]
    public sealed class NotReportableAttribute : Attribute
    {
    }
}

/*
 * Flags combine with bitwise OR because each has its own bit: ReadOnly | Positive is 129.
 */
using System;

namespace CALLEMEX.Utility.Property
{
    [Flags]
    public enum PropertyRestrictions
    {
        None = 0,
        ReadOnly = 1,
        Disabled = 2,
        Expandable = 4,
        IgnoreInReports = 8,
        Immutable = 16,
        Limiting = 32,
        LogicalGroupDefiner = 64,
        Positive = 128,
        ChangingMayBeMeaningful = 256,
        DataReferenceProperty = 512,
    }
}

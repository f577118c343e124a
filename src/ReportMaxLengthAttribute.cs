/*
 * Property attribute holding an integer maximum length, set once in the constructor and kept as
 * given.
 */
using System;

namespace CALLEMEX
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class ReportMaxLengthAttribute : Attribute
    {
        public ReportMaxLengthAttribute(int maxLength)
        {
            MaxLength = maxLength;
        }

        public int MaxLength { get; }
    }
}

/*
 * A property DisplayNameAttribute that adds nothing; the given text becomes its DisplayName.
 */
using System;
using System.ComponentModel;

namespace CALLEMEX
{
    [AttributeUsage(AttributeTargets.Property)]
    public class SortedPropertyDisplayName : DisplayNameAttribute
    {
        public SortedPropertyDisplayName(string displayName)
            : base(displayName)
        {
        }
    }
}

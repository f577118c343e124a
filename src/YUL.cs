/*
 * Declares a sealed attribute, allowed only on properties, holding an ApiName string.
 */
using System;

namespace CALLEMEX
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class YUL : Attribute
    {
        public string ApiName { get; set; }
    }
}

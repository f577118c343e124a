/*
 * Attaches tooltip text to a property, field or method; Text returns the string given to the
 * constructor.
 */
using System;

namespace CALLEMEX
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Method)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string text)
        {
            Text = text;
        }

        public string Text { get; }
    }
}

/*
 * Declares a named attribute for properties, fields and classes, which several other attributes
 * derive from.
 */
using System;

namespace CALLEMEX
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Class)]
    public class BJV : Attribute
    {
        public BJV(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}

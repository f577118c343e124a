/*
 * Gives a field a name; the same field may carry several UXL names.
 */
using System;

namespace CALLEMEX
{
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public sealed class UXL : Attribute
    {
        public UXL(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}

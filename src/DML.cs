using System;

namespace CALLEMEX
{
    // The name a property is known by outside the program (for example in saved files and the API).
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class DML : Attribute
    {
        public DML(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}

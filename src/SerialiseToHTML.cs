using System;

namespace CALLEMEX
{
    // Writes a member to HTML under the given name.
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class SerialiseToHTML : Attribute
    {
        public SerialiseToHTML(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}

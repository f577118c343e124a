using System;

namespace CALLEMEX
{
    /// <summary>
    /// The name under which a property is reached through the object's dynamic (scripting) interface.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class DynamicObjectProperty : Attribute
    {
        public DynamicObjectProperty(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}

using System;

namespace CALLEMEX
{
    /// <summary>
    /// The explanation shown to the user for an option or a property.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class RFL : Attribute
    {
        public RFL(string description)
        {
            Description = description;
        }

        public string Description { get; }
    }
}

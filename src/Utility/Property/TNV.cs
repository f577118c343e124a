using System;

namespace CALLEMEX.Utility.Property
{
    /// <summary>
    /// What else changes when the property is set, told to the user before the change.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class TNV : Attribute
    {
        public TNV(string note)
        {
            Note = note;
        }

        public string Note { get; }
    }
}

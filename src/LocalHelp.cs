using System;

namespace CALLEMEX
{
    /// <summary>
    /// The clause of a standard that a property implements, as LHV gives it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method | AttributeTargets.Field, AllowMultiple = true)]
    public sealed class LocalHelp : Attribute
    {
        public LocalHelp(string standard, string clause)
        {
            Standard = standard;
            Clause = clause;
        }

        public string Standard { get; }

        public string Clause { get; }
    }
}

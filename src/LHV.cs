/*
 * A repeatable attribute for properties, methods and fields that records a standard and a clause,
 * with an optional note that can be set.
 */
using System;

namespace CALLEMEX
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method | AttributeTargets.Field, AllowMultiple = true)]
    public sealed class LHV : Attribute
    {
        public LHV(string standard, string clause)
        {
            Standard = standard;
            Clause = clause;
        }

        public string Standard { get; }

        public string Clause { get; }

        public string CallemexNote { get; set; }
    }
}

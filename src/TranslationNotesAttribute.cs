/*
 * Attaches notes for translators to a property, field or method; Notes returns the text given to
 * the constructor.
 */
using System;

namespace CALLEMEX
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Method)]
    public sealed class TranslationNotesAttribute : Attribute
    {
        public TranslationNotesAttribute(string notes)
        {
            Notes = notes;
        }

        public string Notes { get; }
    }
}

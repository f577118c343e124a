/*
 * A class attribute, allowed once per class, that records a source type and a linked type for
 * whatever reads it.
 */
using System;

namespace CALLEMEX
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class LinkedSetupLoaderAttribute : Attribute
    {
        public LinkedSetupLoaderAttribute(Type sourceType, Type linkedType)
        {
            SourceType = sourceType;
            LinkedType = linkedType;
        }

        public Type SourceType { get; }

        public Type LinkedType { get; }
    }
}

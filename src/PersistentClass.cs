using System;

namespace CALLEMEX
{
    /// <summary>
    /// Marks a class whose fields marked PersistentField are saved and restored.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class PersistentClass : Attribute
    {
    }
}

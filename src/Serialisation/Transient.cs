using System;

namespace CALLEMEX.Serialisation
{
    // A member that is never saved: it is rebuilt after loading.
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class Transient : Attribute
    {
    }
}

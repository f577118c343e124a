using System;

namespace CALLEMEX
{
    // A field saved under the given name.
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class BinarySerializable : BJV
    {
        public BinarySerializable(string name) : base(name)
        {
        }
    }
}

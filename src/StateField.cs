using System;

namespace CALLEMEX
{
    /// <summary>
    /// A field saved with an object's state under the given name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class StateField : BJV
    {
        public StateField(string name) : base(name)
        {
        }
    }
}

using System;

namespace CALLEMEX
{
    /// <summary>
    /// A method given with the name under which it is offered to the user.
    /// </summary>
    public sealed class NamedMethodInfo
    {
        public NamedMethodInfo(string name, Func<object> method)
        {
            Name = name;
            Method = method;
        }

        public string Name { get; }

        public Func<object> Method { get; }

        public object Invoke() => Method();
    }
}

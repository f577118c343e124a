using System;

namespace CALLEMEX
{
    /// <summary>
    /// A value of the enum T that the code does not handle.
    /// </summary>
    public class UnexpectedEnumValueException<T> : Exception where T : struct
    {
        public UnexpectedEnumValueException(T value) : base("Unexpected value " + value + " of " + typeof(T).Name + ".")
        {
            Value = value;
        }

        public T Value { get; }
    }
}

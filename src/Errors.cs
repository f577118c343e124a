using System;

namespace CALLEMEX
{
    // The exceptions for a value a switch does not expect, under the names callers use (JMV.EG).
    public static class Errors
    {
        public static Exception ArgumentOutOfRange<T>(T value) => JMV.EG(value);

        public static Exception UnexpectedValue<T>(T value) => JMV.EG(value);
    }
}

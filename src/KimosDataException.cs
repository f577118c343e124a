/*
 * Defines an exception that carries only a message, which it passes to the base Exception.
 */
using System;

namespace CALLEMEX
{
    public class KimosDataException : Exception
    {
        public KimosDataException(string message)
            : base(message)
        {
        }
    }
}

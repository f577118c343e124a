/*
 * An exception with a message and the inner exception that caused it.
 */
using System;

namespace CALLEMEX
{
    public class CommandFailedException : Exception
    {
        public CommandFailedException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}

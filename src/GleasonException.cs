/*
 * An Exception subtype that carries only a message.
 */
using System;

namespace CALLEMEX
{
    public class GleasonException : Exception
    {
        public GleasonException(string message)
            : base(message)
        {
        }
    }
}

/*
 * Thrown to report, through its message, that an interpolation cannot be carried out.
 */
using System;

namespace CALLEMEX.MathUtility.Exceptions
{
    public sealed class CannotInterpolateException : Exception
    {
        public CannotInterpolateException(string message) : base(message) { }
    }
}

/*
 * Declares a serializable exception derived from ApplicationException, with constructors for a
 * message alone, a message with an inner exception, and deserialization.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

namespace CALLEMEX.Gears
{
    [
    Serializable()
    ]
    public class GearAnalysisException : System.ApplicationException
    {
        public GearAnalysisException(string message) : base(message)
        {
        }

        /// <summary>
        /// Keeps the causing exception as InnerException, so the underlying failure stays
        /// available.
        /// </summary>
        public GearAnalysisException(string message, Exception innerException) : base(message, innerException)
        {
        }

        /// <summary>
        /// Rebuilds the exception from SerializationInfo when a serialized instance is read back.
        /// </summary>
        public GearAnalysisException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }

}

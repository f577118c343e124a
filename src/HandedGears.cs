/*
 * Adds an Opposite extension for Hand and a serializable GearDesignException that carries a
 * message.
 */
namespace CALLEMEX
{
    using CALLEMEX.Gears;
    using CALLEMEX.MastaAPIUtility;

    public static class HandExtensions
    {
        /// <summary>
        /// Any value other than Left, including Right, maps to Left.
        /// </summary>
        public static Hand Opposite(this Hand hand)
        {
            if (hand == Hand.Left) { return Hand.Right; }
            return Hand.Left;
        }
    }
}

namespace CALLEMEX.Gears
{
    using System;
    using System.Runtime.Serialization;

    [Serializable]
    public class GearDesignException : ApplicationException
    {
        public GearDesignException(string message) : base(message)
        {
        }

        /// <summary>
        /// Used when the exception is restored by deserialization.
        /// </summary>
        public GearDesignException(SerializationInfo info,
       StreamingContext context) : base(info, context)
        {
        }
    }
}

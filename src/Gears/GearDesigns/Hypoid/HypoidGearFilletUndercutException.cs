using System;
using System.Runtime.Serialization;

namespace CALLEMEX.Gears.GearDesigns.Hypoid
{
    /// <summary>
    /// Exception Raised when Hypoid gear has fillet undercuts.
    /// </summary>
    [Serializable]
    public class HypoidGearFilletUndercutException : InvalidOperationException
    {
        /// <summary>
        /// Constructor. 
        /// </summary>
        public HypoidGearFilletUndercutException():
            base("Hypoid Gear Fillet Undercut. ")
        {
        }
        /// <summary>
        /// Constructor. 
        /// </summary>
        public HypoidGearFilletUndercutException(SerializationInfo info, StreamingContext context):
            base(info, context)
        {
        }
    }
}

using CALLEMEX.Gears;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    /// <summary>
    /// This is the LKU type with no further members. It uses the base construction only.
    /// </summary>
    public sealed class YCU : LKU
    {
        /// <summary>
        /// Create a new <see cref="YCU"/>
        /// </summary>
        public YCU() : base()
        { }
    }
}

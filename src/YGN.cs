using System.ComponentModel;

namespace CALLEMEX
{
    // Database of the design space search strategies for micro geometries.
    [Description("Micro Geometry Design Space Search Strategy Database")]
    public abstract class YGN : SDN
    {
        protected YGN()
        {
        }

        protected YGN(YGN other) : base(other)
        {
        }
    }
}

using System.ComponentModel;

namespace CALLEMEX
{
    // The convex or concave blade of a pinion finish cutter.
    [Description("Pinion Finish Cutter Blade")]
    public sealed class RPU : APU
    {
    }
}

using System.ComponentModel;

namespace CALLEMEX
{
    // The convex or concave blade of a pinion rough cutter.
    [Description("Pinion Rough Cutter Blade")]
    public sealed class KPU : APU
    {
    }
}

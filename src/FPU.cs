using System.ComponentModel;

namespace CALLEMEX
{
    // The convex or concave blade of a wheel rough cutter.
    [Description("Wheel Rough Cutter Blade")]
    public sealed class FPU : APU
    {
    }
}

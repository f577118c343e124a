using System.ComponentModel;

namespace CALLEMEX
{
    // The convex or concave blade of a wheel finish cutter.
    [Description("Wheel Finish Cutter Blade")]
    public sealed class CPU : APU
    {
    }
}

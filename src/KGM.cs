using CALLEMEX.Geometry.TwoD;

namespace CALLEMEX
{
    /// <summary>
    /// A cylindrical gear as the manufacturing and micro geometry code reads it.
    /// </summary>
    public interface KGM : EYM
    {
        double XNV { get; }

        double JRV { get; }

        double HWO { get; }

        double LOV { get; }

        double QWO { get; }

        double TWO { get; }
    }
}

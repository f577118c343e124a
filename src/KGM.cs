using CALLEMEX.Geometry.TwoD;

namespace CALLEMEX
{
    /// <summary>
    /// A cylindrical gear as the manufacturing and micro geometry code reads it.
    /// </summary>
    public interface KGM
    {
        double XNV { get; }

        double JRV { get; }

        double HWO { get; }

        double LOV { get; }

        double QWO { get; }

        double UBO { get; }

        double JBO { get; }

        double TWO { get; }

        bool EBO { get; }

        double MBO { get; }

        double RBO { get; }

        InternalExternalType QBO { get; }
    }
}

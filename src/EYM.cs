using CALLEMEX.Geometry.TwoD;

namespace CALLEMEX
{
    /// <summary>
    /// The basic involute data of a cylindrical gear.
    /// </summary>
    public interface EYM
    {
        double UBO { get; }

        double JBO { get; }

        bool EBO { get; }

        double MBO { get; }

        double RBO { get; }

        InternalExternalType QBO { get; }
    }
}

/*
 * Extends EYM with five read-only doubles and a read-only FMM.
 */
namespace CALLEMEX
{
    public interface JMM : EYM
    {
        double HWO { get; }

        double JRV { get; }

        double MBO { get; }

        FMM QRV { get; }

        double RBO { get; }

        double UBO { get; }
    }
}

using CALLEMEX.Gears.GearDesigns.Cylindrical;

namespace CALLEMEX
{
    // How a gear's tooth thickness is measured: the thickness measurement in force and the
    // rack or cutter values it comes from.
    public interface BZU
    {
        ToleranceExtents VCL { get; }

        double ICL { get; }

        double XCL { get; }

        // The basic rack or pinion type cutter the thickness is measured from.
        WSU PPFT { get; }
    }
}

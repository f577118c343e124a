using CALLEMEX.MathUtility;

namespace CALLEMEX
{
    public static class GearRanges
    {
        // Positions across the face width, measured from its middle.
        public static DoubleRange LeadRange(CylindricalGearDesign gear) => new DoubleRange(-gear.JRV / 2, gear.JRV / 2);
    }
}

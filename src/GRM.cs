/*
 * Holds mutable auto-properties with no logic or checks. Only BFAT and VFAT start at values other
 * than their defaults, 255 and 1.0. Every other member starts as false, zero, or the enum value
 * numbered zero.
 */
using CALLEMEX.Gears.GearDesigns.Cylindrical.MicroGeometry;
using CALLEMEX.Gears.LTCA;
using CALLEMEX.NodalAnalysis;

namespace CALLEMEX
{
    // Display settings for loaded contact drawings.
    public class GRM
    {
        public int BFAT { get; set; } = 255;
        public double WFAT { get; set; }
        public bool EFAT { get; set; }
        public ContactResultType OFAT { get; set; }
        public bool QFAT { get; set; }
        public bool SOL { get; set; }
        public double VFAT { get; set; } = 1.0;
        public bool KFAT { get; set; }
        public StressResultsType HXAT { get; set; }
        public DrawDefiningGearOrBoth CFAT { get; set; }
    }
}

using System.Collections.Generic;
using CALLEMEX.Gears.GearDesigns.Cylindrical;

namespace CALLEMEX
{
    // The stored state of a backlash specification: the values given and how each measurement is specified.
    public sealed class GBU : QUL
    {
        public BHM CPFT { get; set; }

        public List<BacklashTypes> FPFT { get; set; }
    }
}

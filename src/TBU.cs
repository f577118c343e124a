using System.Collections.Generic;
using CALLEMEX.Gears.GearDesigns.Cylindrical;

namespace CALLEMEX
{
    // A stored copy of a tooth thickness specification: its values and the thickness type that
    // gives each measurement.
    public sealed class TBU : QUL
    {
        public EMM CPFT { get; set; }

        public List<ThicknessType> FPFT { get; set; }
    }
}

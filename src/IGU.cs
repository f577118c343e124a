/*
 * Re-exposes the base class's NT and PT members cast to RNU and TGU.
 */
using CALLEMEX.Gears.GearDesigns.Cylindrical;

namespace CALLEMEX
{
    public sealed class IGU : VTU
    {
        public IGU(TGU gearSet, int index) : base(gearSet, index) { }
        public RNU NT => (RNU)base.NT;
        public TGU PT => (TGU)base.PT;
    }
}

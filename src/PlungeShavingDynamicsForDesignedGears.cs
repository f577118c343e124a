/*
 * A plunge shaving dynamics calculation on HVD whose only behaviour is the YIV factory, which
 * builds a DOD from the gear, the shaver and five values passed on in the order given.
 */
using System.ComponentModel;

namespace CALLEMEX
{
    [Description("Plunge Shaving Dynamics Calculation for Designed Gears")]
    public sealed class PlungeShavingDynamicsForDesignedGears : HVD<FOD>
    {
        public PlungeShavingDynamicsForDesignedGears(GOD<FOD> data) : base(data) { }

        protected override NOD<FOD> YIV(CSD gear, GBD shaver, double value1, double value2, double value3, double value4, double value5) =>
            new DOD(gear, shaver, value1, value2, value3, value4, value5);
    }
}

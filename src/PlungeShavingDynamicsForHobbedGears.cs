/*
 * Builds the same DOD as the designed-gear calculation from gear, shaver and five values in order,
 * but derives from DVD instead of HVD.
 */
using System.ComponentModel;

namespace CALLEMEX
{
    [Description("Plunge Shaving Dynamics Calculation for Hobbed Gears")]
    public sealed class PlungeShavingDynamicsForHobbedGears : DVD<FOD>
    {
        public PlungeShavingDynamicsForHobbedGears(GOD<FOD> data) : base(data) { }

        protected override NOD<FOD> YIV(CSD gear, GBD shaver, double value1, double value2, double value3, double value4, double value5) =>
            new DOD(gear, shaver, value1, value2, value3, value4, value5);
    }
}

/*
 * Chooses the calculation for given data: when data.AG is DesignedGear it builds HOD or
 * PlungeShavingDynamicsForDesignedGears, and any other source gets TOD or
 * PlungeShavingDynamicsForHobbedGears. The casts give each conditional a common BOD type.
 */
using CALLEMEX.Gears.Manufacturing.Cylindrical.AxialAndPlungeShavingDynamics;
using CALLEMEX.Gears.Manufacturing.Cylindrical.ShaveForNoise;

namespace CALLEMEX
{
    public static class ShavingDynamicsGearCalculation
    {
        public static BOD<SND> Create(GOD<SND> data) =>
            data.AG == ActiveProfileRangeCalculationSource.DesignedGear ? (BOD<SND>)new HOD(data) : new TOD(data);

        public static BOD<FOD> Create(GOD<FOD> data) =>
            data.AG == ActiveProfileRangeCalculationSource.DesignedGear ? (BOD<FOD>)new PlungeShavingDynamicsForDesignedGears(data) : new PlungeShavingDynamicsForHobbedGears(data);
    }
}

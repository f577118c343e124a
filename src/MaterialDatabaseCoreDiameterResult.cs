/*
 * Wraps a core-hardness unit and derives a limit stress and a limit stress number from the unit's
 * material, grade and core hardness, recomputing both on every read.
 */
namespace CALLEMEX
{
    using CALLEMEX.Materials;

    public sealed class MaterialDatabaseCoreDiameterResult
    {
        private readonly MaterialDateBaseGearHardnessForCoreUnit unit;

        public MaterialDatabaseCoreDiameterResult(MaterialDateBaseGearHardnessForCoreUnit unit)
        {
            this.unit = unit;
        }

        public MaterialDateBaseGearHardnessForCoreUnit Unit => unit;

        public double LimitStress
        {
            get
            {
                // Both properties pass the core hardness through the same IAP.KT call, with
                // Brinell and the material's own hardness type; only this property then multiplies
                // by LimitStressFactor.
                double stress = Unit.Material.GetLimitStress(Unit.Grade, IAP.KT(HardnessType.Brinell, Unit.Material.HardnessType, Unit.CoreHardness));
                return stress * Unit.LimitStressFactor;
            }
        }

        public double LimitStressNumber => Unit.Material.GetLimitStressNumber(Unit.Grade, IAP.KT(HardnessType.Brinell, Unit.Material.HardnessType, Unit.CoreHardness));
    }
}

using CALLEMEX.Materials;

namespace CALLEMEX
{
    /// <summary>
    /// A gear material held in a material database, with its limit stresses read at a hardness.
    /// </summary>
    public abstract class MaterialDatabaseUnit : NamedDatabaseItem
    {
        public abstract HardnessType HardnessType { get; }

        public abstract double GetLimitStress(AGMAMaterialGrade grade, double hardness);

        public abstract double GetLimitStressNumber(AGMAMaterialGrade grade, double hardness);
    }
}

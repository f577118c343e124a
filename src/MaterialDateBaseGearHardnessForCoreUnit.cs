using CALLEMEX.Materials;

namespace CALLEMEX
{
    /// <summary>
    /// A gear material with the core hardness and grade at which its limit stress is read.
    /// </summary>
    public sealed class MaterialDateBaseGearHardnessForCoreUnit
    {
        public MaterialDateBaseGearHardnessForCoreUnit(MaterialDatabaseUnit material, AGMAMaterialGrade grade, double coreHardness, double limitStressFactor)
        {
            Material = material;
            Grade = grade;
            CoreHardness = coreHardness;
            LimitStressFactor = limitStressFactor;
        }

        public MaterialDatabaseUnit Material { get; }

        public AGMAMaterialGrade Grade { get; }

        /// <summary>Brinell hardness of the core.</summary>
        public double CoreHardness { get; }

        public double LimitStressFactor { get; }
    }
}

using System.Collections.Generic;
using CALLEMEX.Materials;

namespace CALLEMEX
{
    /// <summary>
    /// The S-N curves of a plastic gear material, as the material reads them: SDV is the material,
    /// NYUT the contact and PYUT the bending stress-cycle points.
    /// </summary>
    public sealed class OSG : PlasticSNCurve
    {
        public GSG SDV
        {
            get => PlasticGearMaterial?.Material;
            set => PlasticGearMaterial = value == null ? null : new PlasticMaterialSpecification(value);
        }

        public double EKV => RootTemp;

        public double MKV => FlankTemp;

        public double JKV => LifeCycles;

        public VDI2736LubricantType UKV => Lubricant;

        public IReadOnlyList<PlasticContactStressCycle> NYUT => contactStressCycles;

        public IReadOnlyList<PlasticBendingStressCycle> PYUT => bendingStressCycles;
    }
}

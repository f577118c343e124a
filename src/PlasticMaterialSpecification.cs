using System.Collections.Generic;
using CALLEMEX.Materials;

namespace CALLEMEX
{
    /// <summary>
    /// The plastic gear material as its S-N curves are read: the VDI 2736 curves of the material,
    /// or the custom curves or stress numbers given for it.
    /// </summary>
    public sealed class PlasticMaterialSpecification : HHV
    {
        public PlasticMaterialSpecification(GSG material)
        {
            Material = material;
        }

        public GSG Material { get; }

        public PlasticMaterialClasses PlasticMaterialType => Material.PRMT;

        public bool UsingCustomBending => Material.BCV;

        public bool UsingCustomContact => Material.YCV;

        public bool IsNominalStressNumberBendingSpecified => Material.YFMT;

        public bool IsAllowableStressNumberContactSpecified => Material.BFMT;

        /// <summary>True when the bending curve is the one VDI 2736 gives for the material.</summary>
        public bool isUsingVDIdataBending => !UsingCustomBending && !IsNominalStressNumberBendingSpecified;

        public bool isUsingVDIdataContact => !UsingCustomContact && !IsAllowableStressNumberContactSpecified;

        /// <summary>
        /// True when the contact curve would come from VDI 2736-2, which gives none for the
        /// material (only PA66, PA66-GF30 and PBT have one).
        /// </summary>
        public bool IsFlankCurveUnavailable => isUsingVDIdataContact &&
            !Material.RRMT(PlasticMaterialClasses.PA66, PlasticMaterialClasses.PA66_GF30, PlasticMaterialClasses.PBT);

        /// <summary>
        /// True when the bending curve would come from VDI 2736-2, which gives none for the
        /// material (PET, PE-HMW, PA66 and POM have one; PEEK's comes from the maker's data).
        /// </summary>
        public bool IsRootCurveUnavailable => isUsingVDIdataBending &&
            !Material.RRMT(PlasticMaterialClasses.PET, PlasticMaterialClasses.PE_HMW1000, PlasticMaterialClasses.PA66,
                PlasticMaterialClasses.POM, PlasticMaterialClasses.PEEK, PlasticMaterialClasses.PEEK_CF30);

        /// <summary>
        /// Stress number for contact pitting (flank temperature) or for bending (root temperature)
        /// after the given number of cycles.
        /// </summary>
        public double getStress(FailureModes failureMode, double temperature, double cycles, VDI2736LubricantType lubricant)
        {
            return failureMode == FailureModes.ContactPitting
                ? Material.LRMT(temperature, cycles, lubricant)
                : Material.VRMT(temperature, cycles);
        }

        public double CalculateAStressBending(double rootTemperature, double cycles) => Material.VRMT(rootTemperature, cycles);

        public double CalculateAStressContact(double flankTemperature, double cycles, VDI2736LubricantType lubricant) => Material.LRMT(flankTemperature, cycles, lubricant);

        public HAL Status => Material.Status;

        public IEnumerable<HHV> RelatedStatusOwners => Material.RelatedStatusOwners;
    }
}

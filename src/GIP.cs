using System.Collections.Generic;
using CALLEMEX.Materials;

namespace CALLEMEX
{
    /// <summary>
    /// A gear material of the material databases.
    /// </summary>
    public abstract class GIP : WGW
    {
        /// <summary>
        /// Name of the material that each material database holds from the start.
        /// </summary>
        public const string DADG = "Default Material";

        /// <summary>
        /// The failure modes that metal gear materials are rated for.
        /// </summary>
        public static readonly IEnumerable<FailureModes> KLRT = new[]
        {
            FailureModes.ContactStrength,
            FailureModes.StaticContact,
            FailureModes.ContactCrackInitiation,
            FailureModes.BendingStrength,
            FailureModes.StaticBending,
            FailureModes.BendingCrackInitiation,
            FailureModes.Scuffing,
            FailureModes.CrackInitiation,
            FailureModes.Wear,
            FailureModes.MicroPitting,
            FailureModes.MacroPitting,
        };

        protected GIP()
        {
        }

        protected GIP(GIP source) : base(source)
        {
            ELO = source.ELO;
            DWHT = source.DWHT;
            CSV = source.CSV;
            GWHT = source.GWHT;
            NCV = source.NCV;
            OCV = source.OCV;
            ICV = source.ICV;
            FADG = source.FADG;
            OADG = source.OADG;
        }

        /// <summary>
        /// Description of the material.
        /// </summary>
        public string CSV { get; set; }

        // A new material is steel (E 206 GPa, ν 0.3, density 7800 kg/m³, the steel of VHD's FVA test
        // material and WHD's effusivity) with its hardness in HV until its type or entry sets them:
        // the default materials of CHD and FZG give only a hardness (700, i.e. 60 HRC, in the range of
        // their carburized and nitrided classes), and GSG and SSG set their own E and ν over these.

        /// <summary>
        /// Young's modulus.
        /// </summary>
        public virtual double ELO { get; set; } = 206e9;

        /// <summary>
        /// Poisson's ratio.
        /// </summary>
        public double DWHT { get; set; } = 0.3;

        /// <summary>
        /// Density.
        /// </summary>
        public double GWHT { get; set; } = 7800;

        /// <summary>
        /// Shear modulus of the isotropic material, from Young's modulus and Poisson's ratio:
        /// G = E / (2 (1 + ν)).
        /// </summary>
        public double UWHT => ELO / (2 * (1 + DWHT));

        /// <summary>
        /// True for a gear material, which is rated by its own S-N curves; false for a material
        /// that only carries the general properties.
        /// </summary>
        protected virtual bool OFV => false;

        /// <summary>
        /// Yield (proof) strength.
        /// </summary>
        public double NCV { get; set; }

        /// <summary>
        /// Ultimate tensile strength.
        /// </summary>
        public double OCV { get; set; }

        /// <summary>
        /// Surface hardness, on the scale FADG names.
        /// </summary>
        public double ICV { get; set; }

        public HardnessType FADG { get; set; } = HardnessType.VickersHardnessHV;

        /// <summary>
        /// Surface hardness as Brinell hardness HB.
        /// </summary>
        public double RADG => IAP.KT(FADG, HardnessType.Brinell, ICV);

        /// <summary>
        /// Surface hardness as Rockwell C hardness HRC.
        /// </summary>
        public double KADG
        {
            get => IAP.KT(FADG, HardnessType.RockwellC, ICV);
            // A Rockwell C value is stored in the hardness type the material is given in.
            set => ICV = IAP.KT(HardnessType.RockwellC, FADG, value);
        }

        /// <summary>
        /// Surface hardness as Vickers hardness HV.
        /// </summary>
        public double VADG => IAP.KT(FADG, HardnessType.VickersHardnessHV, ICV);

        /// <summary>
        /// Takes the default properties of the ISO material type <paramref name="P"/>: Young's modulus,
        /// Poisson's ratio, density, yield and tensile strength, and its hardness scale (the hardness
        /// converted to it).
        /// </summary>
        public void ZADG(NAP P)
        {
            ELO = P.NG;
            DWHT = P.OG;
            GWHT = P.PG;
            NCV = P.IG;
            OCV = P.AG;
            if (ICV > 0)
            {
                ICV = IAP.KT(FADG, P.BT, ICV);
            }
            FADG = P.BT;
        }

        /// <summary>
        /// The hardness range that the material's rating covers; any hardness unless a material says otherwise.
        /// </summary>
        public virtual MathUtility.DoubleRange TCV => new MathUtility.DoubleRange(IAP.UT);

        // The hardness and strength values a metal material reports; a plastic material lists them
        // as not applying to it.

        [SFL("Surface Hardness")]
        public double XADG
        {
            get => ICV;
            set => ICV = value;
        }

        [SFL("Surface Hardness (HB)")]
        public double NADG => RADG;

        [SFL("Surface Hardness (HRB)")]
        public double UADG => IAP.KT(FADG, HardnessType.RockwellB, ICV);

        [SFL("Surface Hardness (HRC)")]
        public double IADG => KADG;

        /// <summary>
        /// The hardness range the material's rating covers (<see cref="TCV"/>), its lower end
        /// (MADG) and its upper end (AADG).
        /// </summary>
        [SFL("Hardness Range")]
        public MathUtility.DoubleRange WADG => TCV;

        [SFL("Minimum Hardness")]
        public double MADG => TCV.Min;

        [SFL("Maximum Hardness")]
        public double AADG => TCV.Max;

        /// <summary>
        /// Core hardness, on the scale FADG names.
        /// </summary>
        [SFL("Core Hardness")]
        public double OADG { get; set; }

        /// <summary>
        /// Yield ratio: yield (proof) strength over ultimate tensile strength.
        /// </summary>
        [SFL("Yield Ratio", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.UnitlessRatio)]
        public double PADG => NCV / OCV;

        /// <summary>
        /// Shear yield strength after the von Mises criterion: τ = σ_y / √3.
        /// </summary>
        [SFL("Shear Yield Strength", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Stress)]
        public double JLO => NCV / System.Math.Sqrt(3);
    }
}

using System;
using CALLEMEX.Geometry.TwoD;
using CALLEMEX.Gears.Rating.Cylindrical;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    /// <summary>
    /// A cylindrical gear as a rating reads it: the values that the rating builder copies from the
    /// gear design, its manufacture and its load case, held for the rateable mesh (CMUT) it
    /// belongs to.
    /// </summary>
    public abstract class DLG : QXG, EYM, JMM
    {
        protected DLG(BLG rateableMesh)
        {
            CMUT = rateableMesh;
        }

        public BLG CMUT { get; }

        /// <summary>
        /// Accuracy grades of the gear; null for a gear that has none.
        /// </summary>
        public virtual FMM QRV => null;

        /// <summary>
        /// Tolerances of the gear worked out from its accuracy grades; null for a gear that has
        /// none.
        /// </summary>
        public virtual CMM RRV => null;

        /// <summary>
        /// Where the geometry of the rating comes from.
        /// </summary>
        public CylindricalGearRatingGeometryDataSource VGUT { get; set; }

        public double QHTT { get; set; }

        public double JBO { get; set; }

        public double MBO { get; set; }

        public double UBO { get; set; }

        public double JRV { get; set; }

        public double HWO { get; set; }

        public double TWO { get; set; }

        public bool EBO { get; set; }

        /// <summary>
        /// Whether the gear is internal.
        /// </summary>
        public bool AGY { get; set; }

        public InternalExternalType QBO => AGY ? InternalExternalType.Internal : InternalExternalType.External;

        /// <summary>
        /// Number of teeth.
        /// </summary>
        public double RBO => Math.Abs(QHTT);

        public MetalPlasticType OHUT { get; set; }

        public bool VHUT { get; set; }

        public bool FMUT { get; set; }

        public double ZDL { get; set; }

        public double WHUT { get; set; }

        public bool XMUT { get; set; }

        public double RTUT { get; set; }

        public double PMUT { get; set; }

        public Overridable<double> XGUT { get; set; }

        public double NSGT { get; set; }

        public double GTUT { get; set; }

        public double DTUT { get; set; }

        public double ZHUT { get; set; }

        public double SHUT { get; set; }

        public double IPGT { get; set; }

        public double WPGT { get; set; }

        public double YHUT { get; set; }

        public double JTUT { get; set; }

        public double AMUT { get; set; }

        public double NTB { get; set; }

        public double EQV { get; set; }

        public bool ZIGT { get; set; }

        public double YTUT { get; set; }

        public bool HUV { get; set; }

        public double HTUT { get; set; }

        public double TTUT { get; set; }

        public Overridable<double> CGUT { get; set; }

        public int VTL { get; set; }

        public double IMUT { get; set; }

        public double TJV { get; set; }

        public double GJV { get; set; }

        public double DJV { get; set; }
    

        // The readable names of the first-commit rating (CylindricalGearRatingCalculationProperties)
        // for the values above.
        public MetalPlasticType MetalPlastic => OHUT;

        /// <summary>A plastic gear: its material's S-N curves are read at its temperatures (VDI 2736).</summary>
        public bool HasComplexMaterial => VHUT;

        public bool IsPlasticConstant => VHUT;

        /// <summary>Signed number of teeth.</summary>
        public double Zs => QHTT;

        public double NormalPressureAngle => JBO;

        public double HelixAngle => MBO;

        public double NormalModule => UBO;

        public double FaceWidth => JRV;

        public double ReferenceDiameter => CGM.RT(this);

        /// <summary>Operating pitch diameter d_w.</summary>
        public double PitchDiameter => ZDL;

        public double TipDiameter => HWO;

        public double RootDiameter => TWO;

        public double TipFormDiameter => RTUT;

        /// <summary>Root form diameter used in the rating.</summary>
        public double FormDiameter => PMUT;

        public bool IsInternal => AGY;

        public double RimThickness => DTUT;

        public double RootFilletWidthSection => TJV;

        public double ArmBending => GJV;

        public double RootFilletRadius => DJV;

        public double FlankRoughness => IPGT;

        public double FilletRoughness => JTUT;

        public double RotationSpeed => TTO;

        public Overridable<double> ReversedBendingFactor => CGUT;

        public Overridable<double> WeldingFac => XGUT;

        public double ThermalContactCoefficient => YTUT;

        public CylindricalGearRatingGeometryDataSource GeometryCalcMode => VGUT;

        /// <summary>Face width in contact with the mate: the face less the overhangs at either end.</summary>
        public double EffectiveFaceWidth => Math.Abs(JRV) - ZHUT - SHUT;

        /// <summary>Face width for the root stress: the gear's own, at most a module beyond the contact at either end.</summary>
        public double StrengthFaceWidth => Math.Min(Math.Abs(JRV), EffectiveFaceWidth + 2 * UBO);

        public double PinionFaceWidth => ((DLG)CMUT.WAGT).JRV;

        public double WheelPitchDiameter => ((DLG)CMUT.YAGT).ZDL;

        /// <summary>Permissible linear wear W_zul of the gear (VDI 2736-2).</summary>
        public double PermissibleLinearWear { get; set; }

        // Rating inputs that the design holds no value for (the rating builder leaves them unset):
        // tip and root relief, a thermally stressed rim, a non-standard bar, an interference fit
        // bore and a non-symmetric alloy (reversed bending factor 0.7).
        public double TipRelief { get; set; }

        public double RootRelief { get; set; }

        public bool IsTherminallyStressed { get; set; }

        public double NonStandardBarSize { get; set; }

        public double InterferenceFitBoreDiameter { get; set; }

        public bool NonSymmetricAlloy { get; set; }
    }
}

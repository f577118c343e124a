using System.ComponentModel;
using CALLEMEX.Gears;
using CALLEMEX.Gears.GearDesigns.Cylindrical;
using CALLEMEX.Gears.LTCA;
using CALLEMEX.Gears.Rating.Cylindrical;
using CALLEMEX.Materials;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    /// <summary>
    /// A cylindrical gear mesh as a rating reads it: the values that the rating builder copies
    /// from the gear set, the mesh and its load case before the rating runs.
    /// </summary>
    [Description("Cylindrical Rateable Mesh")]
    public abstract class BLG : RXG
    {
        public string YDW { get; set; }

        public bool GQB { get; set; }

        public bool DCUT { get; set; }

        public double HDUT { get; set; }

        public double UDUT { get; set; }

        public double GDUT { get; set; }

        public double DDUT { get; set; }

        public double UVGT { get; set; }

        public ContactRatioDataSource MDUT { get; set; }

        public double EDUT { get; set; }

        // The total contact ratio given by the load case; NaN when none is, and the rating sums its
        // own (ZBG.JDDT).
        public double JDDT { get; set; } = double.NaN;

        public double FYGT { get; set; }

        public double SHDT { get; set; }

        public bool AXGT { get; set; }

        public double ECUT { get; set; }

        public double LGB { get; set; }

        public CylindricalMisalignmentDataSource UCUT { get; set; }

        public double HTO { get; set; }

        public TransmissionApplications TCUT { get; set; }

        public WindTurbineStandards GCUT { get; set; }

        public LGM QMUT { get; set; }

        public LubricationMethods HCUT { get; set; }

        public BAP YUB { get; set; }

        public double NKUT { get; set; }

        public double OKUT { get; set; }

        public double LKUT { get; set; }

        public double VKUT { get; set; }

        public bool WKUT { get; set; }

        public double BKUT { get; set; }

        public CylindricalDataSource TRV { get; set; }

        public bool ZKUT { get; set; }

        public double SKUT { get; set; }

        public double QCUT { get; set; }

        public Overridable<double> JCUT { get; set; }

        public bool RCUT { get; set; }

        public CylindricalDataSource KCUT { get; set; }

        public bool PKUT { get; set; }

        public Overridable<double> NCUT { get; set; }

        public double VCUT { get; set; }

        public double LCUT { get; set; }

        public CylindricalDataSource OCUT { get; set; }

        public double CCUT { get; set; }

        public bool FCUT { get; set; }

        public string XCUT { get; set; }

        public double ACUT { get; set; }

        public bool ICUT { get; set; }

        public string PCUT { get; set; }

        public bool YKUT { get; set; }

        public CoefficientOfFrictionCalculationMethod UCGT { get; set; }

        public CALLEMEX.Materials.Efficiency.EfficiencyRatingMethod KUV { get; set; }

        // The readable names of the rating (CylindricalGearRatingOutput and the mesh's properties).
        public QXG DriveGear => WAGT;

        public QXG DrivenGear => YAGT;

        /// <summary>Required safety factor for contact.</summary>
        public double PittingSFmin => NKUT;

        /// <summary>Required safety factor for bending.</summary>
        public double BendingSFmin => OKUT;

        /// <summary>Duration of the load case.</summary>
        public double EffectiveOperatingTime => HTO;

        public TipReliefSource TipReliefSource { get; set; }

        // Stresses of a contact pattern that a loaded tooth contact analysis hands to the rating,
        // and the transverse load condition's contact stress; the rating builder hands none over.
        public bool HasPrimarySignificantContactPattern { get; set; }

        public bool HasSecondarySignificantContactPattern { get; set; }

        public double MaxCalculatedBendingStress { get; set; } = double.NaN;

        public double MaxCalculatedBendingStress_Pinion { get; set; } = double.NaN;

        public string PrimaryStressSource { get; set; }

        public string SecondaryStressSource { get; set; }

        public string PrimaryContactLimit { get; set; }

        public bool UseTransverseLoadFactors { get; set; }

        public double CalculatedTransverseLoadConditionContactStress { get; set; } = double.NaN;
    }
}

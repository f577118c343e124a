/*
 * An abstract VDI 2736 mesh that adds two kinds of property. The first group are plain
 * auto-properties stored here; from FBUT onward, each property is an alias that stores nothing and
 * reads and writes one member of the base mesh, such as housing, friction, wear or air
 * temperature.
 */
using System.ComponentModel;
using CALLEMEX.Gears.RatingVDI2736;
using CALLEMEX.Gears.GearDesigns.Cylindrical;

namespace CALLEMEX
{
    /// <summary>
    /// Rateable mesh geometry for a VDI 2736 metal-plastic or plastic-metal pair, with the tooth
    /// and flank data the rating reads.
    /// </summary>
    [Description("VDI 2736 Abstract Rateable Mesh")]
    public abstract class XYG : PlasticVDI2736AbstractRateableMesh
    {
        /// <summary>
        /// From here to KQMT the values belong to this class alone and start at zero, false or
        /// null.
        /// </summary>
        public double VXTT { get; set; }

        public bool JQMT { get; set; }

        public double XBUT { get; set; }

        public double ABUT { get; set; }

        public double NBUT { get; set; }

        public bool CQMT { get; set; }

        public bool RQMT { get; set; }

        public double QQMT { get; set; }

        public string MCUT { get; set; }

        public double FQMT { get; set; }

        public double KQMT { get; set; }

        /// <summary>
        /// Reads and assignments pass straight to the base member, so both names always show the
        /// same value.
        /// </summary>
        public TypeOfMechanismHousing FBUT { get => MechanismHousingType; set => MechanismHousingType = value; }

        public double IQB { get => FrictionCoefficient; set => FrictionCoefficient = value; }

        public double EBUT { get => DegreeOfToothLossPercentage; set => DegreeOfToothLossPercentage = value; }

        public double UBUT { get => PercentageOfOpeningsInTheMechanismHousingSurface; set => PercentageOfOpeningsInTheMechanismHousingSurface = value; }

        public double MBUT { get => RelativeToothEngagementTime; set => RelativeToothEngagementTime = value; }

        public double JBUT { get => HeatTransferResistanceOfHousing; set => HeatTransferResistanceOfHousing = value; }

        public double QBUT { get => HeatDissipatingSurfaceOfHousing; set => HeatDissipatingSurfaceOfHousing = value; }

        public double RBUT { get => PermissibleWear; set => PermissibleWear = value; }

        public double KBUT { get => AirTemperature; set => AirTemperature = value; }

        public double IBUT { get => WearCoefficientSmallerWheelDriving; set => WearCoefficientSmallerWheelDriving = value; }

        public double PBUT { get => WearCoefficientLargerWheelDriving; set => WearCoefficientLargerWheelDriving = value; }
    }
}

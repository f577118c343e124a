using System.ComponentModel;
using System.Xml;

using CALLEMEX.Gears;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

namespace CALLEMEX
{
    /// <summary>
    /// Load cases for individual face gears
    /// </summary>
    [Description("Face Gear Load Case")]
    public sealed class AUU : VDU
    {
        #region Construction
        /// <summary>
        /// Initialise a new Load Case for the given Face Gear
        /// </summary>
        /// <param name="P">Face Gear that this load case will belong to</param>
        /// <param name="TT">Containing Gear Set Load Case</param>
        public AUU(EIU P,PUU TT) : base(P, TT)
        {
        }

        /// <summary>
        /// Initialise a new Load Case for a Face Gear, using the Load Case configuration specified in the given XML element
        /// </summary>
        /// <param name="P">XML Element holding load case definition</param>
        /// <param name="TT">Face Gear that this belongs to</param>
        /// <param name="GT">Face Gear Set Load Case that contains this load case</param>
        public AUU(XmlElement P,EIU TT, PUU GT) : base(TT, GT)
        {
            // The element is applied by WHV only after the base constructor has set up the gear
            // and set load case. The base constructor never receives it.
            WHV(P);
        }
        #endregion Construction
    }

    /// <summary>
    /// Load cases for face Gear Meshs
    /// </summary>
    [Description("Face Mesh Load Case")]
    public sealed class IUU : WDU
    {
        #region Fields
        [BJV("UserSpecifiedMisalignmentSource")]
        private CylindricalMisalignmentDataSource userMisalignmentSource;

        [BJV("CalculatedMisalignment")]
        [UEV]
        private double calculatedMisalignment;
        #endregion Fields

        #region Construction
        /// <summary>
        /// Initialise a new Load Case for the given Face Gear Mesh
        /// </summary>
        /// <param name="P">Face Gear Mesh that this load case will belong to</param>
        /// <param name="TT">Containing Gear Set Load Case</param>
        public IUU(GIU P,PUU TT) : base(P, TT) { }

        /// <summary>
        /// Initialise a new Load Case for a Face Gear Mesh, using the Load Case configuration specified in the given XML element
        /// </summary>
        /// <param name="P">XML Element holding load case definition</param>
        /// <param name="TT">Face Gear Mesh that this belongs to</param>
        /// <param name="GT">Face Gear Set Load Case that contains this load case</param>
        public IUU(XmlElement P,GIU TT, PUU GT) : base(P, TT, GT)
        {
        }
        #endregion Construction

        #region Properties
        /// <summary>
        /// Which set of flanks does this load apply to
        /// </summary>
        public override GearFlanks AYV
        {
            // Recomputed on every read from JAGT, so the flank set follows any change to the
            // underlying load values.
            get
            {
                // Only a strictly positive load selects Driving. Zero, negative values and NaN all
                // give Coast. For example, JAGT = 0 gives Coast.
                GearFlanks TVU = (JAGT > 0) ? GearFlanks.Driving : GearFlanks.Coast;
                return TVU;
            }
        }

        /// <summary>
        /// Load value for the face gear side of the mesh
        /// </summary>
        public double JAGT
        {
            get
            {
                // Which stored value counts as the face gear side depends on the runtime type of
                // the gear behind ITGT.
                if (ITGT.MFW is JIU)
                {
                    // Used when that gear is a JIU.
                    return VTRT;
                }
                // Used for every other gear type, including subclasses that do not derive from
                // JIU.
                return LTRT;
            }
        }

        /// <summary>
        /// Source of the misalignment used for this mesh
        /// </summary>
        [SFL("Misalignment Source")]
        public CylindricalMisalignmentDataSource UCUT
        {
            get { return userMisalignmentSource; }
            // Raises onPropertyChanged on every set, even when the value is unchanged.
            set { userMisalignmentSource = value; onPropertyChanged(); }
        }

        /// <summary>
        /// Equivalent misalignment from source
        /// </summary>
        [SFL("Equivalent Misalignment Due To System Deflection", MeasurementType.Angle)]
        public double VHMT
        {
            get { return calculatedMisalignment; }
            // Any double is stored as given, with no range or NaN check, and onPropertyChanged is
            // raised on every set.
            set { calculatedMisalignment = value; onPropertyChanged(); }
        }
        #endregion Properties

        #region Overrides
        /// <summary>
        /// Validate load value 
        /// </summary>
        /// <param name="P">Value to validate</param>
        /// <param name="TT">True => Nm, false => rad</param>
        /// <returns>Validation result</returns>
        protected override bool XYV(double P, bool TT)
        {
            // When TT is true, P is checked unchanged. Otherwise it is converted with
            // MFW.IJMT(ITGT.MFW). For example, P = -2 with IJMT = 15 gives TVU = -30.
            double TVU = TT ? P : P * MFW.IJMT(ITGT.MFW);
            // Valid only for a strictly positive product. For example, -30 with ZBV = -1 gives 30
            // and passes, while zero on either side fails. JAGT, not this value, decides the flank
            // set.
            return TVU * ITGT.MFW.ZBV > 0;
        }
        #endregion Overrides
    }
}

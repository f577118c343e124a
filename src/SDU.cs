using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;

using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.MathUtility;
using CALLEMEX.Materials.Efficiency;
using CALLEMEX.Gears;
using CALLEMEX.Gears.LTCA;
using CALLEMEX.Gears.Rating.Cylindrical.ISO6336;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;
using System.Xml;

namespace CALLEMEX
{
    [global::System.ComponentModel.DescriptionAttribute("Cylindrical Mesh Load Case")]
    public sealed class SDU : WDU
    {

        #region Constructors

        public SDU(QYU meshDesign, HUU loadCase)
            : base(meshDesign, loadCase)
        {
            // The new load case starts from the mesh design's settings object VKXT.
            QDRT = meshDesign.QTGT.YQFT.VKXT;
        }

        public SDU(XmlElement element, QYU meshDesign, HUU loadCase)
            : base(element, meshDesign, loadCase)
        {
            // After loading from XML, the settings are linked back to the design's YQFT. This
            // assumes the base constructor has already filled in QDRT.
            QDRT.SOXT = meshDesign.QTGT.YQFT;
        }
        #endregion

        #region Backing Variables
        [BJV("UserSpecifiedApplicationFactor")]
        private double userSpecifiedApplicationFactor = 1;
        [BJV("Misalignment")]
        private double misalignment; // Misalignment can be modified by the user, therefore it will be the input from the Geometry Methods if calculated, or user override the value
        [BJV("MisalignmentSpecified")]
        private bool misalignmentSpecified;
        [BJV("CalculatedMisalignment")]
        [UEV]
        private double calculatedMisalignment;
        [BJV("IsCalculatedMisalignmentSuccessful")]
        private bool isCalculatedMisalignmentSuccessful;
        [BJV("UseUserSpecifiedApplicationFactor")]
        private bool useUserSpecifiedApplicationFactor;
        [BJV("UseUserSpecifiedDynamicFactor")]
        private bool useUserSpecifiedDynamicFactor;
        [BJV("UserSpecifiedDynamicFactor")]
        private double userSpecifiedDynamicFactor;
        [BJV("UseUserSpecifiedFaceLoadFactorContact")]
        private bool useUserSpecifiedFaceLoadFactorContact;
        [BJV("UserSpecifiedFaceLoadFactorContact")]
        private double userSpecifiedFaceLoadFactorContact;
        [BJV("UseUserSpecifiedFaceLoadFactorBending")]
        private bool useUserSpecifiedFaceLoadFactorBending;
        [BJV("UserSpecifiedFaceLoadFactorBending")]
        private double userSpecifiedFaceLoadFactorBending;

        // transverse load factor override properties
        [BJV("UseUserSpecifiedTransverseLoadFactorContact")]
        private bool useUserSpecifiedTransverseLoadFactorContact;
        [BJV("UserSpecifiedTransverseLoadFactorContact")]
        private double userSpecifiedTransverseLoadFactorContact;
        [BJV("UseUserSpecifiedTransverseLoadFactorBending")]
        private bool useUserSpecifiedTransverseLoadFactorBending;
        [BJV("UserSpecifiedTransverseLoadFactorBending")]
        private double userSpecifiedTransverseLoadFactorBending;

        // calculated contact ratio properties
        private bool useCalculatedOperatingContactRatios;
        private double calculatedOperatingTransverseContactRatio;
        private double calculatedOperatingTotalContactRatio;
        private double calculatedOperatingAxialContactRatio;

        // micropitting override properties
        private double userSpecifiedCalculatedContactStress;
        private bool useUserSpecifiedCalculatedContactStress;
        private CylindricalDataSource userSpecifiedCalculatedContactStressSource;


        [BJV("UserSpecifiedMicropittingDataSource")]
        private CylindricalDataSource userSpecifiedMicropittingDataSource;
        [BJV("UserSpecifiedMinimumFilmThickness")]
        private double userSpecifiedMinimumFilmThickness;
        [BJV("UserSpecifiedMaximumContactTemperature")]
        private double userSpecifiedMaximumContactTemperature;


        [BJV("PlanetaryLoadSharingFactorSource")]
        private CALLEMEX.Gears.PlanetaryRatingLoadSharingOption planetaryLoadSharingFactorSource = CALLEMEX.Gears.PlanetaryRatingLoadSharingOption.Worst;

        [BJV("PermissibleSpecificLubricantFilmThickness")]
        private Overridable<double> permissibleSpecificLubricantFilmThickness = new Overridable<double>(double.NaN, false, null, null);

        private double userSpecifiedCalculatedBendingStressGearA;
        private bool useUserSpecifiedCalculatedBendingStressGearA;
        private string userSpecifiedCalculatedContactStressSourceGearA;

        // optional Gear b properties
        private double userSpecifiedCalculatedBendingStressGearB;
        private bool useUserSpecifiedCalculatedBendingStressGearB;
        private string userSpecifiedCalculatedContactStressSourceGearB;
        [BJV("UserSpecifiedFaceLoadFactorContactSource")]
        private CylindricalDataSource userSpecifiedFaceLoadFactorContactSource = CylindricalDataSource.UserDefined;
        [BJV("UserSpecifiedMisalignmentSource")]
        private CylindricalMisalignmentDataSource misalignmentSource;
        private bool useSingleMeshNode;
        private CEN nodePairSeparations;
        private double transmissionError;
        private CSG iso14179CoefficientOfFrictionConstants;
        private double userSpecifiedCoefficientOfFriction;
        [BJV("LoadSharingFactor")]
        [UEV]
        private double loadSharingFactor;
        [BJV("UserSpecifiedFaceLoadFactorBendingSource")]
        private string userSpecifiedFaceLoadFactorBendingSource = "User-Specified";
        [BJV("CoefficientOfFrictionCalculationMethod")]
        private CALLEMEX.Gears.CoefficientOfFrictionCalculationMethod coefficientOfFrictionCalculationMethod;
        [BJV("EfficiencyRatingMethod")]
        private EfficiencyRatingMethod efficiencyRatingMethod;
        [BJV("LtcaLoadCaseModifiableSettings")]
        private NGM ltcaLoadCaseModifiableSettings;
        [BJV("MisalignmentDueToMicroGeometryLeadRelief")]
        private double misalignmentDueToMicroGeometryLeadRelief;
        [BJV("MisalignmentDueToManufacturingTolerances")]
        private CALLEMEX.Utility.Property.Overridable<double> misalignmentDueToManufacturingTolerances = new CALLEMEX.Utility.Property.Overridable<double>();
        private bool useUnloadedFlank;
        private bool profileModificationsCompensateForDeflections;
        private HelicalGearMicroGeometryOption helicalGearMicroGeometryOption;

        #endregion


        #region Load case factor properties

        #region Contact Ratio


        /// <summary>
        /// Gets or sets a value indicating whether [use calculated operating contact ratios].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [use calculated operating contact ratios]; otherwise, <c>false</c>.
        /// </value>
        [BJV("UseCalculatedOperatingContactRatios")]
        public bool FGRT
        {
            get
            {
                return useCalculatedOperatingContactRatios;
            }

            set
            {
                useCalculatedOperatingContactRatios = value;
            }
        }

        /// <summary>
        /// Gets or sets the calculated operating transverse contact ratio. 
        /// </summary>
        /// <value>The calculated operating transverse contact ratio.</value>
        [BJV("CalculatedOperatingTransverseContactRatio")]
        public double XGRT
        {
            get
            {
                return calculatedOperatingTransverseContactRatio;
            }

            set
            {
                calculatedOperatingTransverseContactRatio = value;
            }
        }

        /// <summary>
        /// Gets or sets the calculated operating total contact ratio.
        /// </summary>
        /// <value>The calculated operating total contact ratio.</value>
        [BJV("CalculatedOperatingTotalContactRatio")]
        public double AGRT
        {
            get
            {
                return calculatedOperatingTotalContactRatio;
            }

            set
            {
                calculatedOperatingTotalContactRatio = value;
            }
        }

        /// <summary>
        /// Gets or sets the calculated operating axial contact ratio.
        /// </summary>
        /// <value>The calculated operating axial contact ratio.</value>
        [BJV("CalculatedOperatingAxialContactRatio")]
        public double IGRT
        {
            get
            {
                return calculatedOperatingAxialContactRatio;
            }

            set
            {
                calculatedOperatingAxialContactRatio = value;
            }
        }
        #endregion


        #region Micropitting


        /// <summary>
        /// Gets or sets the user specified calculated contact stress.
        /// </summary>
        /// <value>The user specified calculated contact stress.</value>
        [BJV("UserSpecifiedCalculatedContactStress")]
        public double QCUT
        {
            get
            {
                return userSpecifiedCalculatedContactStress;
            }

            set
            {
                userSpecifiedCalculatedContactStress = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [use user specified calculated contact stress].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [use user specified calculated contact stress]; otherwise, <c>false</c>.
        /// </value>
        [BJV("UseUserSpecifiedCalculatedContactStress")]
        public bool RCUT
        {
            get
            {
                return useUserSpecifiedCalculatedContactStress;
            }

            set
            {
                useUserSpecifiedCalculatedContactStress = value;
            }
        }

        /// <summary>
        /// Gets or sets the user specified calculated contact stress source.
        /// </summary>
        /// <value>The user specified calculated contact stress source.</value>
        [BJV("UserSpecifiedCalculatedContactStressSource")]
        public CylindricalDataSource KCUT
        {
            get
            {
                return userSpecifiedCalculatedContactStressSource;
            }

            set
            {
                userSpecifiedCalculatedContactStressSource = value;
            }
        }

        /// <summary>
        /// Gets or sets the user specified calculated bending stress gear A.
        /// </summary>
        /// <value>The user specified calculated bending stress gear A.</value>
        [BJV("UserSpecifiedCalculatedBendingStressGearA")]
        public double PGRT
        {
            get
            {
                return userSpecifiedCalculatedBendingStressGearA;
            }

            set
            {
                userSpecifiedCalculatedBendingStressGearA = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [use user specified calculated bending stress gear A].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [use user specified calculated bending stress gear A]; otherwise, <c>false</c>.
        /// </value>
        [BJV("UseUserSpecifiedCalculatedBendingStressGearA")]
        public bool NGRT
        {
            get
            {
                return useUserSpecifiedCalculatedBendingStressGearA;
            }

            set
            {
                useUserSpecifiedCalculatedBendingStressGearA = value;
            }
        }

        /// <summary>
        /// Gets or sets the user specified calculated contact stress source gear A.
        /// </summary>
        /// <value>The user specified calculated contact stress source gear A.</value>
        [BJV("UserSpecifiedCalculatedContactStressSourceGearA")]
        public string OGRT
        {
            get
            {
                return userSpecifiedCalculatedContactStressSourceGearA;
            }

            set
            {
                userSpecifiedCalculatedContactStressSourceGearA = value;
            }
        }

        #region Gear b
        /// <summary>
        /// Gets or sets the user specified calculated bending stress gear b.
        /// </summary>
        /// <value>The user specified calculated bending stress gear b.</value>
        [BJV("UserSpecifiedCalculatedBendingStressGearB")]
        public double VGRT
        {
            get
            {
                return userSpecifiedCalculatedBendingStressGearB;
            }

            set
            {
                userSpecifiedCalculatedBendingStressGearB = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [use user specified calculated bending stress gear b].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [use user specified calculated bending stress gear b]; otherwise, <c>false</c>.
        /// </value>
        [BJV("UseUserSpecifiedCalculatedBendingStressGearB")]
        public bool LGRT
        {
            get
            {
                return useUserSpecifiedCalculatedBendingStressGearB;
            }

            set
            {
                useUserSpecifiedCalculatedBendingStressGearB = value;
            }
        }

        /// <summary>
        /// Gets or sets the user specified calculated contact stress source gear b.
        /// </summary>
        /// <value>The user specified calculated contact stress source gear b.</value>
        [BJV("UserSpecifiedCalculatedContactStressSourceGearB")]
        public string WGRT
        {
            get
            {
                return userSpecifiedCalculatedContactStressSourceGearB;
            }

            set
            {
                userSpecifiedCalculatedContactStressSourceGearB = value;
            }
        }
        #endregion
        #endregion



        /// <summary>
        /// Gets or sets a value indicating whether [use single mesh node].
        /// </summary>
        /// <value>
        /// <c>true</c> if [use single mesh node]; otherwise, <c>false</c>.
        /// </value>
        [BJV("UseSingleMeshNode")]
        public bool YGRT
        {
            get
            {
                return useSingleMeshNode;
            }

            set
            {
                useSingleMeshNode = value;
            }
        }

        /// <summary>
        /// Gets or sets the node pair separations.
        /// </summary>
        /// <value>The node pair separations.</value>
        [BJV("NodePairSeparations")]
        public CEN BGRT
        {
            get
            {
                return nodePairSeparations;
            }

            set
            {
                nodePairSeparations = value;
            }
        }

        /// <summary>
        /// Gets or sets the transmission error.
        /// </summary>
        /// <value>The transmission error.</value>
        [BJV("TransmissionError")]
        [UEV]
        public double FPQT
        {
            get
            {
                return transmissionError;
            }

            set
            {
                transmissionError = value;
            }
        }

        /// <summary>
        /// Gets or sets the ISO 14179 coefficient of friction constants.
        /// </summary>
        [BJV("ISO14179CoefficientOfFrictionConstants")]
        public CSG ZGRT
        {
            get
            {
                // Without a chosen item the database's default constants hold (as a gear's materials).
                return iso14179CoefficientOfFrictionConstants ?? (iso14179CoefficientOfFrictionConstants = DZG.Instance.AFV);
            }

            set
            {
                iso14179CoefficientOfFrictionConstants = value;
            }
        }

        /// <summary>
        /// Gets or sets the user specified coefficient of friction.
        /// </summary>
        [BJV("UserSpecifiedCoefficientOfFriction")]
        public double SGRT
        {
            get
            {
                return userSpecifiedCoefficientOfFriction;
            }

            set
            {
                userSpecifiedCoefficientOfFriction = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the unloaded flank is used.
        /// </summary>
        [BJV("UseUnloadedFlank")]
        public bool HDRT
        {
            get
            {
                return useUnloadedFlank;
            }

            set
            {
                useUnloadedFlank = value;
            }
        }

        public new HUU QTGT
        {
            get
            {
                return (HUU)base.QTGT;
            }
        }

        public new QYU MFW
        {
            get
            {
                return (QYU)base.MFW;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [use user specified misalignment].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [use user specified misalignment]; otherwise, <c>false</c>.
        /// </value>
        public bool TDRT
        {
            get
            {
                return misalignmentSpecified;
            }

            set
            {
                misalignmentSpecified = value;
            }
        }

        /// <summary>
        /// Gets or sets the misalignment due to manufacturing tolerances.
        /// </summary>
        public CALLEMEX.Utility.Property.Overridable<double> JCUT
        {
            get
            {
                return misalignmentDueToManufacturingTolerances;
            }

            set
            {
                misalignmentDueToManufacturingTolerances = value;
            }
        }

        /// <summary>
        /// Gets or sets the user specified misalignment.
        /// </summary>
        /// <value>The user specified misalignment.</value>
        public double GDRT
        {
            get
            {
                return misalignment;
            }

            set
            {
                misalignment = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [was calculation successfull].
        /// </summary>
        /// <value>
        /// <c>true</c> if [was calculation successfull]; otherwise, <c>false</c>.
        /// </value>
        public bool DDRT
        {
            get
            {
                return isCalculatedMisalignmentSuccessful;
            }

            private set
            {
                isCalculatedMisalignmentSuccessful = value;
            }
        }

        /// <summary>
        /// Equivalent Misalignment calculated in System Deflection. This value will not be used in the rating if a user-specified value has been entered.
        /// </summary>
        /// <value>The calculated misalignment.</value>
        [Description("Equivalent Misalignment calculated in System Deflection. This value will not be used in the rating if a user-specified value has been entered.")]
        [SFL("Equivalent Misalignment Due To System Deflection", MeasurementType.Distance)]
        public double VHMT
        {
            get
            {
                return calculatedMisalignment;
            }

            set
            {
                calculatedMisalignment = value;
                // Only a non-NaN value marks the calculation as successful. Setting NaN later does
                // not clear DDRT, so a previous success remains recorded.
                if (!double.IsNaN(value))
                {
                    DDRT = true;
                }

            }
        }

        /// <summary>
        /// The contribution to the Initial Equivalent Misalignment due to linear lead relief when the 'Micro Geometry in System Deflection' option includes any linear relief.
        /// </summary>
        /// <value>The misalignment due to lead relief.</value>
        [SFL("Misalignment due to Micro Geometry Lead Relief", MeasurementType.Distance)]
        [Description("The contribution to the Initial Equivalent Misalignment due to linear lead relief when the 'Micro Geometry in System Deflection' option includes any linear relief.")]
        public double ECUT
        {
            get
            {
                return misalignmentDueToMicroGeometryLeadRelief;
            }

            set
            {
                misalignmentDueToMicroGeometryLeadRelief = value;
            }
        }

        /// <summary>
        /// Gets or sets the load sharing option.
        /// </summary>
        /// <value>The load sharing option.</value>
        public CALLEMEX.Gears.PlanetaryRatingLoadSharingOption MKUT
        {
            get
            {
                return planetaryLoadSharingFactorSource;
            }

            set
            {
                planetaryLoadSharingFactorSource = value;
            }
        }

        /// <summary>
        /// Gets or sets the load sharing factor. Negative values are rejected.
        /// </summary>
        /// <value>The load sharing factor.</value>
        public double XSDT
        {
            get
            {
                return loadSharingFactor;
            }

            set
            {
                // Rejects negative factors before storing them, so the stored factor stays at or
                // above zero. NaN passes this check because the comparison with NaN is false.
                loadSharingFactor = value < 0 ? throw new ArgumentException("Load Sharing Factor must not be negative") : value;
            }
        }

        /// <summary>
        /// This misalignment is used for rating, whether user-specified or calculated. It does not include the effect of gear accuracy manufacturing deviations or running in allowance. These are calculated in the rating.
        /// </summary>
        /// <value>The equivalent misalignment.</value>
        [Description("This misalignment is used for rating, whether user-specified or calculated. It does not include the effect of gear accuracy manufacturing deviations or running in allowance. These are calculated in the rating.")]
        [SFL("Equivalent Misalignment", "f<sub>sh</sub>", MeasurementType.Distance)]
        public double UDRT
        {
            get
            {
                // The user value takes priority whenever TDRT is set, even if a calculated
                // misalignment exists.
                if (TDRT)
                {
                    return GDRT;
                }

                return VHMT;
            }

            // This setter only throws. The value is derived, and it is also listed in
            // readOnlyProperties.
            set => throw new InvalidOperationException("Cannot set misalignment for rating, must set either UserSpecifiedMisalignment or CalculatedMisalignment");
        }

        public double WZQT(double position)
        {
            // With uniform misalignment the value varies linearly across the face, from -UDRT/2 at
            // position 0 to +UDRT/2 at position UVGT. For example, UDRT = 20 and UVGT = 40 give
            // -10 at 0, 0 at 20 and +10 at 40.
            if (MDRT)
            {
                return -UDRT * 0.5 + UDRT * position / MFW.UVGT;
            }

            // Otherwise the misalignment is read from the node pair separations. MDRT guarantees
            // BGRT is not null on this path.
            return VMN.DT(BGRT, position, true, false);
        }

        /// <summary>
        /// Determine if uniform misalignment used. Uniform misalignment is used when: 
        /// single node is used; LTCA node data is not present; misalignment is user
        /// specified
        /// </summary>
        public bool MDRT
        {
            get
            {
                // Any one condition is enough. A user-specified misalignment wins even when node
                // data exists, and a null BGRT forces uniform misalignment so WZQT never reads
                // missing node data.
                return YGRT || BGRT == null || TDRT;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [use user specified application factor].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [use user specified application factor]; otherwise, <c>false</c>.
        /// </value>
        public bool EDRT
        {
            get
            {
                return useUserSpecifiedApplicationFactor;
            }

            set
            {
                useUserSpecifiedApplicationFactor = value;
            }
        }

        /// <summary>
        /// Gets or sets the user specified application factor.
        /// </summary>
        /// <value>The user specified application factor.</value>
        public double JDRT
        {
            get
            {
                return userSpecifiedApplicationFactor;
            }

            set
            {
                userSpecifiedApplicationFactor = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [use user specified dynamic factor].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [use user specified dynamic factor]; otherwise, <c>false</c>.
        /// </value>
        public bool ZKUT
        {
            get
            {
                return useUserSpecifiedDynamicFactor;
            }

            set
            {
                useUserSpecifiedDynamicFactor = value;
            }
        }

        /// <summary>
        /// Gets or sets the user specified dynamic factor.
        /// </summary>
        /// <value>The user specified dynamic factor.</value>
        public double SKUT
        {
            get
            {
                return userSpecifiedDynamicFactor;
            }

            set
            {
                userSpecifiedDynamicFactor = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [use user specified face load factor bending].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [use user specified face load factor bending]; otherwise, <c>false</c>.
        /// </value>
        public bool JQMT
        {
            get
            {
                return useUserSpecifiedFaceLoadFactorBending;
            }

            set
            {
                useUserSpecifiedFaceLoadFactorBending = value;
            }
        }

        /// <summary>
        /// Gets or sets the user specified face load factor bending.
        /// </summary>
        /// <value>The user specified face load factor bending.</value>
        public double QQMT
        {
            get
            {
                return userSpecifiedFaceLoadFactorBending;
            }

            set
            {
                userSpecifiedFaceLoadFactorBending = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [use user specified face load factor contact].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [use user specified face load factor contact]; otherwise, <c>false</c>.
        /// </value>
        public bool WKUT
        {
            get
            {
                return useUserSpecifiedFaceLoadFactorContact;
            }

            set
            {
                useUserSpecifiedFaceLoadFactorContact = value;
            }
        }

        /// <summary>
        /// Gets or sets the user specified face load factor contact source.
        /// </summary>
        /// <value>The user specified face load factor contact source.</value>
        public CylindricalDataSource TRV
        {
            get
            {
                // When the override flag is off, the stored source is ignored and the standard is
                // reported, while the stored value is kept for when the flag is turned back on.
                return !WKUT ? CylindricalDataSource.CalculatedByStandard : userSpecifiedFaceLoadFactorContactSource;
            }

            set
            {
                userSpecifiedFaceLoadFactorContactSource = value;
            }
        }

        /// <summary>
        /// Gets or sets the user specified face load factor bending source.
        /// </summary>
        /// <value>The user specified face load factor bending source.</value>
        public string MCUT
        {
            get
            {
                // Same rule as the contact source: without JQMT the text PLG.LYY.DUC is returned
                // instead of the stored source.
                return !JQMT ? PLG.LYY.DUC : userSpecifiedFaceLoadFactorBendingSource;
            }

            set
            {
                userSpecifiedFaceLoadFactorBendingSource = value;
            }
        }

        /// <summary>
        /// Gets the misalignment source.
        /// </summary>
        /// <value>The misalignment source.</value>
        [SFL("Misalignment Source")]
        public CylindricalMisalignmentDataSource UCUT
        {
            get
            {
                // The order matters: a user value overrides everything, and a failed or never-run
                // calculation reports CalculatedByStandard. The stored source is returned only
                // after a successful calculation.
                if (TDRT)
                {
                    return CylindricalMisalignmentDataSource.UserDefined;
                }

                if (!DDRT)
                {
                    return CylindricalMisalignmentDataSource.CalculatedByStandard;
                }

                return misalignmentSource;
            }

            set
            {
                misalignmentSource = value;
            }
        }

        /// <summary>
        /// Gets or sets the user specified face load factor contact.
        /// </summary>
        /// <value>The user specified face load factor contact.</value>
        public double BKUT
        {
            get
            {
                return userSpecifiedFaceLoadFactorContact;
            }

            set
            {
                userSpecifiedFaceLoadFactorContact = value;
            }
        }


        /// <summary>
        /// Gets or sets a value indicating whether [use user specified transverse load factor contact].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [use user specified transverse load factor contact]; otherwise, <c>false</c>.
        /// </value>
        public bool RQMT
        {
            get
            {
                return useUserSpecifiedTransverseLoadFactorContact;
            }

            set
            {
                useUserSpecifiedTransverseLoadFactorContact = value;
            }
        }

        /// <summary>
        /// Gets or sets the user specified transverse load factor contact.
        /// </summary>
        /// <value>The user specified transverse load factor contact.</value>
        public double KQMT
        {
            get
            {
                return userSpecifiedTransverseLoadFactorContact;
            }

            set
            {
                userSpecifiedTransverseLoadFactorContact = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [use user specified transverse load factor bending].
        /// </summary>
        /// <value>
        /// 	<c>true</c> if [use user specified transverse load factor bending]; otherwise, <c>false</c>.
        /// </value>
        public bool CQMT
        {
            get
            {
                return useUserSpecifiedTransverseLoadFactorBending;
            }

            set
            {
                useUserSpecifiedTransverseLoadFactorBending = value;
            }
        }

        /// <summary>
        /// Gets or sets the user specified transverse load factor bending.
        /// </summary>
        /// <value>The user specified transverse load factor bending.</value>
        public double FQMT
        {
            get
            {
                return userSpecifiedTransverseLoadFactorBending;
            }

            set
            {
                userSpecifiedTransverseLoadFactorBending = value;
            }
        }

        /// <summary>
        /// Gets or sets the user specified micropitting data source.
        /// </summary>
        /// <value>The user specified micropitting data source.</value>
        public CylindricalDataSource OCUT
        {
            get
            {
                return userSpecifiedMicropittingDataSource;
            }

            set
            {
                userSpecifiedMicropittingDataSource = value;
            }
        }

        /// <summary>
        /// Gets or sets the user specified minimum film thickness.
        /// </summary>
        /// <value>The user specified minimum film thickness.</value>
        public double VCUT
        {
            get
            {
                return userSpecifiedMinimumFilmThickness;
            }

            set
            {
                userSpecifiedMinimumFilmThickness = value;
            }
        }

        /// <summary>
        /// Gets or sets the user specified maximum contact temperature.
        /// </summary>
        /// <value>The user specified maximum contact temperature.</value>
        public double LCUT
        {
            get
            {
                return userSpecifiedMaximumContactTemperature;
            }

            set
            {
                userSpecifiedMaximumContactTemperature = value;
            }
        }


        /// <summary>
        /// Gets or sets the coefficient of friction method.
        /// </summary>
        /// <value>The coefficient of friction method.</value>
        public CALLEMEX.Gears.CoefficientOfFrictionCalculationMethod UCGT
        {
            get
            {
                return coefficientOfFrictionCalculationMethod;
            }
            set
            {
                coefficientOfFrictionCalculationMethod = value;
            }
        }

        /// <summary>
        /// Gets or sets the desired efficiency calculation method.
        /// </summary>
        /// <value>The efficiency rating method.</value>
        public EfficiencyRatingMethod KUV
        {
            get
            {
                return efficiencyRatingMethod;
            }

            set
            {
                efficiencyRatingMethod = value;
            }
        }


        /// <summary>
        /// Gets or sets the load case specific LTCA modifiable set.
        /// </summary>
        /// <value>The ltca modifiable set.</value>
        [CALLEMEX.Utility.Property.ExpandablePropertyAttribute("Load Case Modifiable Settings")]
        public NGM QDRT
        {
            get
            {
                return ltcaLoadCaseModifiableSettings;
            }
            set
            {
                ltcaLoadCaseModifiableSettings = value;
            }
        }
        #endregion

        #region Flanks and contact points

        /// <summary>
        /// Gets the active flank.
        /// </summary>
        [SFL("Active Flank")]
        public CylindricalFlanks XVV
        {
            get
            {
                // A false result from XYV gives the left flank. Setting HDRT therefore swaps the
                // reported flank for the same VTRT.
                if (!XYV(VTRT, true))
                {
                    return CylindricalFlanks.Left;
                }

                return CylindricalFlanks.Right;
            }
        }

        /// <summary>
        /// Decides the flank from the sign of a value as seen from gear A. A gear B value is first
        /// mapped with MFW.IJMT(ITGT.MFW). The sign test is then multiplied by ITGT.MFW.ZBV, and
        /// the result is inverted when HDRT (unloaded flank) is set.
        /// </summary>
        protected override bool XYV(double value, bool isGearAValue)
        {
            double gearAValue = isGearAValue ? value : value * MFW.IJMT(ITGT.MFW);
            return gearAValue * ITGT.MFW.ZBV > 0d == !HDRT;
        }

        public override GearFlanks AYV
        {
            get
            {
                GearFlanks flank = XVV == CylindricalFlanks.Left ? GearFlanks.FlankA : GearFlanks.FlankB;
                return flank;
            }
        }

        public bool RDRT
        {
            get
            {
                return XVV == CylindricalFlanks.Left;
            }
        }

        public double OWB
        {
            get
            {
                // Takes the absolute value, so the sign of LBQT does not matter. A zero cosine or
                // a zero UYO gives infinity rather than an exception.
                return Math.Abs(2d * LBQT / (ITGT.MFW.UYO * Math.Cos(ITGT.MFW.QTGT.XSGT)));
            }
        }

        public new YDU ITGT
        {
            get
            {
                return (YDU)base.ITGT;
            }
        }

        public new YDU PTGT
        {
            get
            {
                return (YDU)base.PTGT;
            }
        }

        [SFL("Pitch Line Velocity At Operating Pitch Diameter", "v<sub>t</sub>", MeasurementType.Velocity)]
        public double IDUT
        {
            get
            {
                // The absolute value makes the pitch-line velocity non-negative whatever the sign
                // of the rotation term.
                return Math.Abs(0.5 * ITGT.MFW.ZDL(MFW) * EGRT);
            }
        }

        public ZEM[] KDRT(int numberOfPoints, CylindricalFlanks flank, double facePosition, bool option)
        {
            return CalculateContactPoints(numberOfPoints, flank, facePosition, MFW.WFFT(option));
        }

        /// <summary>
        /// Builds the contact points along the path of roll from zero to the gear's roll length
        /// divided by EGRT. It returns numberOfPoints evenly gridded points plus one extra point
        /// for each region that none of the gridded points (including the end point) fell into, so
        /// short regions along the path are never skipped. The result is sorted by roll distance.
        /// </summary>
        private ZEM[] CalculateContactPoints(int numberOfPoints, CylindricalFlanks flank, double facePosition, FTM settings)
        {
            double maximumRollDistance = ITGT.MFW.YYRT / EGRT;
            DoubleRange rollDistanceRange = new DoubleRange(0d, maximumRollDistance);
            List<ZEM> contactPoints = new List<ZEM>();
            // The grid here is requested with numberOfPoints, but the loop below reads
            // numberOfPoints + 1 entries, so it relies on GriddedValues returning one more value
            // than the count it is given (both ends included).
            List<double> rollDistances = new List<double>(rollDistanceRange.GriddedValues(numberOfPoints, false));
            List<DoubleRange> regionRanges = new List<DoubleRange>();

            // Zero marks "no region seen yet", so the first scanned point always starts a region;
            // this assumes UGTT never returns zero for a real region.
            int currentRegion = 0;
            double regionStart = 0d;
            double regionEnd = 0d;
            // A fine scan of 1000 steps finds where the region number changes along the roll
            // distance. Each run of equal region numbers becomes one range from its first to its
            // last scanned roll distance.
            foreach (double rollDistance in rollDistanceRange.GriddedValues(1000, false))
            {
                BEM gearPoint = ITGT.CGRT(rollDistance, this, flank, facePosition, settings);
                if (currentRegion == 0)
                {
                    currentRegion = MFW.UGTT(gearPoint.UT, settings);
                    regionStart = rollDistance;
                }
                else if (currentRegion != MFW.UGTT(gearPoint.UT, settings))
                {
                    // The range is closed at the previous scanned point, not at the current one,
                    // so neighbouring ranges never overlap. The gap between them is one scan step.
                    regionRanges.Add(new DoubleRange(regionStart, regionEnd));
                    regionStart = rollDistance;
                    currentRegion = MFW.UGTT(gearPoint.UT, settings);
                }

                // Updated after the change check, so when a new region starts, regionEnd still
                // holds the last point of the old region at the moment the old range is stored.
                regionEnd = rollDistance;
            }

            // The last region has no following change to close it, so it is added after the scan.
            regionRanges.Add(new DoubleRange(regionStart, regionEnd));

            // Runs to numberOfPoints inclusive. The extra end point is not returned, but it still
            // clears the region it lies in, so that region does not get an extra middle point.
            for (int index = 0; index != numberOfPoints + 1; index++)
            {
                ZEM contactPoint = CalculateContactPoint(rollDistances[index], flank, facePosition, settings);
                if (index != numberOfPoints)
                {
                    contactPoints.Add(contactPoint);
                }

                // Iterates over a copy because ranges are removed from regionRanges inside the
                // loop. A point clears every range that contains its roll distance.
                foreach (DoubleRange range in new List<DoubleRange>(regionRanges))
                {
                    if (range.ContainsDistance(contactPoint.JT))
                    {
                        regionRanges.Remove(range);
                    }
                }
            }

            // Any region left here had no gridded point inside it, so one point is added at its
            // middle. For example, with 10 points and a narrow region between two grid steps, 11
            // points are returned.
            contactPoints.AddRange(regionRanges.Select(range => CalculateContactPoint(range.Middle, flank, facePosition, settings)));
            // The extra middle points are appended after the gridded ones, so sorting is needed to
            // keep the array in roll order.
            SortByRollDistance(contactPoints);
            return contactPoints.ToArray();
        }

        private static void SortByRollDistance(List<ZEM> contactPoints)
        {
            contactPoints.Sort((first, second) => first.JT.CompareTo(second.JT));
        }

        public ZEM CGRT(double rollDistance, CylindricalFlanks flank, double facePosition, bool option)
        {
            return CalculateContactPoint(rollDistance, flank, facePosition, MFW.WFFT(option));
        }

        private ZEM CalculateContactPoint(double rollDistance, CylindricalFlanks flank, double facePosition, FTM settings)
        {
            // The pinion-side (ITGT) and wheel-side (PTGT) points are built at the same roll
            // distance. JT stores that distance, which is what sorting and region matching use.
            ZEM contactPoint = new ZEM(ITGT.CGRT(rollDistance, this, flank, facePosition, settings), PTGT.CGRT(rollDistance, this, flank, facePosition, settings)) { JT = rollDistance };
            // The region is taken from the first gear's point (MT), the same way the scan in
            // CalculateContactPoints classifies points, so the two agree.
            int region = MFW.UGTT(contactPoint.MT.UT, settings);
            contactPoint.RT = region;
            return contactPoint;
        }

        #endregion

        /// <summary>
        /// Gets or sets the permissible specific lubricant film thickness.
        /// </summary>
        public Overridable<double> NCUT
        {
            get
            {
                return permissibleSpecificLubricantFilmThickness;
            }

            set
            {
                permissibleSpecificLubricantFilmThickness = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the profile modifications compensate for the deflections at actual load.
        /// </summary>
        [BJV("DoProfileModificationsCompensateForTheDeflectionsAtActualLoad")]
        public bool IQMT
        {
            get
            {
                return profileModificationsCompensateForDeflections;
            }

            set
            {
                profileModificationsCompensateForDeflections = value;
            }
        }

        protected override IEnumerable<Expression<GXL>> readOnlyProperties
        {
            get
            {
                foreach (Expression<GXL> property in base.readOnlyProperties)
                {
                    yield return property;
                }

                // UDRT is derived from other properties and its setter throws, so it is added to
                // the base list of read-only properties.
                yield return () => UDRT;
            }
        }

        /// <summary>
        /// Gets or sets the helical gear micro geometry option.
        /// </summary>
        [BJV("HelicalGearMicroGeometryOption")]
        public HelicalGearMicroGeometryOption IEMT
        {
            get
            {
                return helicalGearMicroGeometryOption;
            }

            set
            {
                helicalGearMicroGeometryOption = value;
            }
        }
    }
}

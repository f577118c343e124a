/*
 * Holds the values computed at one contact point of a micro-pitting rating as a single results
 * row. Subclasses supply the Pinion and Mesh results, and the Calculation strategy is fixed at
 * construction. Most members are plain get/set pairs with no checks and no links between them, so
 * each value reads back exactly as it was last set. Only AbsoluteLoadSharingFactor, GearType and
 * NormalUnitLoad are derived. NormalUnitLoad depends on a cosine cached when BaseHelixAngle is
 * set.
 */
using System;
using CALLEMEX.Gears.Rating.Cylindrical;
using CALLEMEX.Geometry.TwoD;
using CALLEMEX.Materials;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
    public abstract class MicroPittingResultsBase : ResultsRowBase, IMicroPittingResultsRow, IContactResultsRow
    {
        #region Fields
        private double m_baseHelixAngle;
        private bool m_isLoaded;
        private double m_loadSharingFactor;
        private double m_localHertzianContactStress;
        private double m_localBulkTemperature;
        private double m_localFlashTemperature;
        private double m_localContactTemperature;
        private double m_localLubricantFilmThickness;
        private double m_transverseUnitLoad;
        private double m_specificLubricantFilmThickness;
        /// <summary>
        /// Overridable fields start as null until assigned.
        /// </summary>
        private Overridable<double> m_permissibleSpecificLubricantFilmThickness;
        private double m_localSlidingVelocity;
        private double m_localSumOfVelocities;
        private bool m_isInSingleToothContact;
        private double m_radiusOfRelativeCurvature;
        private double m_reducedModulusOfElasticity;
        private double m_localCoefficientOfFriction;
        private bool m_isInternal;
        private MetalPlasticType m_materialType;
        private bool m_isPinion;
        private bool m_hasTipRelief;
        private double m_positionOnLineOfAction;
        private double m_pressureViscosityCoefficient;
        private double m_dynamicViscosity;
        private double m_kinematicViscosity;
        private double m_lubricantDensity;
        private double m_materialParameter;
        private double m_loadParameter;
        /// <summary>
        /// Set on its own; nothing here works it out from the film thickness values.
        /// </summary>
        private bool m_isFilmThicknessValid;
        private double m_velocityParameter;
        private double m_slidingParameter;
        private double m_thermalContactCoefficient;
        private int m_pointIndex;
        private double m_arithmeticMeanRoughness;
        private double m_effectiveSurfaceRoughness;
        /// <summary>
        /// Stored as given; it isn't computed here from the film thickness ratio or its permissible
        /// value.
        /// </summary>
        private double m_safetyFactor;
        private bool m_isWithinContactRegion;
        private Overridable<double> m_lubricantFactor;
        /// <summary>
        /// Kept apart from m_dynamicViscosity and m_kinematicViscosity; setting one never updates
        /// the others.
        /// </summary>
        private double m_localDynamicViscosity;
        private double m_localKinematicViscosity;
        private Overridable<double> m_roughnessFactor;
        private CylindricalGearRatingGeometryDataSource m_geometryDataSource;
        private double m_contactLength;

        /// <summary>
        /// Starts at 1, which is cos 0. This lets NormalUnitLoad divide safely before any
        /// BaseHelixAngle is set.
        /// </summary>
        private double m_cosBaseHelixAngle = 1d;
        #endregion Fields

        #region Constructors
        /// <summary>
        /// The strategy is read-only after this.
        /// </summary>
        protected MicroPittingResultsBase(Calculation strategy)
        {
            Strategy = strategy;
        }
        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// Each subclass decides which gear and mesh results this row belongs to.
        /// </summary>
        public abstract MicroPittingGearResults Pinion { get; }

        public abstract MicroPittingMeshResults Mesh { get; }

        public Calculation Strategy { get; }

        public bool IsLoaded
        {
            get { return m_isLoaded; }
            set { m_isLoaded = value; }
        }

        public double LoadSharingFactor
        {
            get { return m_loadSharingFactor; }
            set { m_loadSharingFactor = value; }
        }

        /// <summary>
        /// Gives the magnitude whatever the sign, so a factor of -0.4 reads as 0.4.
        /// </summary>
        public double AbsoluteLoadSharingFactor
        {
            get { return Math.Abs(LoadSharingFactor); }
        }

        /// <summary>
        /// The value goes to Math.Cos, so it is taken as radians.
        /// </summary>
        public double BaseHelixAngle
        {
            get { return m_baseHelixAngle; }
            // Always set the angle through this property. Writing m_baseHelixAngle directly would
            // leave the cached cosine stale, and NormalUnitLoad would be wrong.
            set
            {
                m_baseHelixAngle = value;
                m_cosBaseHelixAngle = Math.Cos(m_baseHelixAngle);
            }
        }

        public double LocalHertzianContactStress
        {
            get { return m_localHertzianContactStress; }
            set { m_localHertzianContactStress = value; }
        }

        public double LocalBulkTemperature
        {
            get { return m_localBulkTemperature; }
            set { m_localBulkTemperature = value; }
        }

        public double LocalFlashTemperature
        {
            get { return m_localFlashTemperature; }
            set { m_localFlashTemperature = value; }
        }

        public double LocalContactTemperature
        {
            get { return m_localContactTemperature; }
            set { m_localContactTemperature = value; }
        }

        public double LocalLubricantFilmThickness
        {
            get { return m_localLubricantFilmThickness; }
            set { m_localLubricantFilmThickness = value; }
        }

        public double TransverseUnitLoad
        {
            get { return m_transverseUnitLoad; }
            set { m_transverseUnitLoad = value; }
        }

        public double SpecificLubricantFilmThickness
        {
            get { return m_specificLubricantFilmThickness; }
            set { m_specificLubricantFilmThickness = value; }
        }

        /// <summary>
        /// Null until assigned. Read it through its Overridable wrapper, not as a plain double.
        /// </summary>
        public Overridable<double> PermissibleSpecificLubricantFilmThickness
        {
            get { return m_permissibleSpecificLubricantFilmThickness; }
            set { m_permissibleSpecificLubricantFilmThickness = value; }
        }

        public double LocalSlidingVelocity
        {
            get { return m_localSlidingVelocity; }
            set { m_localSlidingVelocity = value; }
        }

        public double LocalSumOfVelocities
        {
            get { return m_localSumOfVelocities; }
            set { m_localSumOfVelocities = value; }
        }

        public bool IsInSingleToothContact
        {
            get { return m_isInSingleToothContact; }
            set { m_isInSingleToothContact = value; }
        }

        public double RadiusOfRelativeCurvature
        {
            get { return m_radiusOfRelativeCurvature; }
            set { m_radiusOfRelativeCurvature = value; }
        }

        public double ReducedModulusOfElasticity
        {
            get { return m_reducedModulusOfElasticity; }
            set { m_reducedModulusOfElasticity = value; }
        }

        public double LocalCoefficientOfFriction
        {
            get { return m_localCoefficientOfFriction; }
            set { m_localCoefficientOfFriction = value; }
        }

        /// <summary>
        /// Has no setter of its own; change IsInternal to switch between Internal and External.
        /// </summary>
        public InternalExternalType GearType
        {
            get
            {
                if (!IsInternal)
                {
                    return InternalExternalType.External;
                }
                return InternalExternalType.Internal;
            }
        }

        public bool IsInternal
        {
            get { return m_isInternal; }
            set { m_isInternal = value; }
        }

        public MetalPlasticType MaterialType
        {
            get { return m_materialType; }
            set { m_materialType = value; }
        }

        public bool IsPinion
        {
            get { return m_isPinion; }
            set { m_isPinion = value; }
        }

        public bool HasTipRelief
        {
            get { return m_hasTipRelief; }
            set { m_hasTipRelief = value; }
        }

        public double PositionOnLineOfAction
        {
            get { return m_positionOnLineOfAction; }
            set { m_positionOnLineOfAction = value; }
        }

        public double PressureViscosityCoefficient
        {
            get { return m_pressureViscosityCoefficient; }
            set { m_pressureViscosityCoefficient = value; }
        }

        public double DynamicViscosity
        {
            get { return m_dynamicViscosity; }
            set { m_dynamicViscosity = value; }
        }

        public double KinematicViscosity
        {
            get { return m_kinematicViscosity; }
            set { m_kinematicViscosity = value; }
        }

        public double LubricantDensity
        {
            get { return m_lubricantDensity; }
            set { m_lubricantDensity = value; }
        }

        public double MaterialParameter
        {
            get { return m_materialParameter; }
            set { m_materialParameter = value; }
        }

        public double LoadParameter
        {
            get { return m_loadParameter; }
            set { m_loadParameter = value; }
        }

        public bool IsFilmThicknessValid
        {
            get { return m_isFilmThicknessValid; }
            set { m_isFilmThicknessValid = value; }
        }

        public double VelocityParameter
        {
            get { return m_velocityParameter; }
            set { m_velocityParameter = value; }
        }

        public double SlidingParameter
        {
            get { return m_slidingParameter; }
            set { m_slidingParameter = value; }
        }

        public double ThermalContactCoefficient
        {
            get { return m_thermalContactCoefficient; }
            set { m_thermalContactCoefficient = value; }
        }

        /// <summary>
        /// Plain index stored by the caller; it has no bounds check here.
        /// </summary>
        public int PointIndex
        {
            get { return m_pointIndex; }
            set { m_pointIndex = value; }
        }

        public double ArithmeticMeanRoughness
        {
            get { return m_arithmeticMeanRoughness; }
            set { m_arithmeticMeanRoughness = value; }
        }

        public double EffectiveSurfaceRoughness
        {
            get { return m_effectiveSurfaceRoughness; }
            set { m_effectiveSurfaceRoughness = value; }
        }

        public double SafetyFactor
        {
            get { return m_safetyFactor; }
            set { m_safetyFactor = value; }
        }

        public bool IsWithinContactRegion
        {
            get { return m_isWithinContactRegion; }
            set { m_isWithinContactRegion = value; }
        }

        /// <summary>
        /// Null until assigned, like RoughnessFactor and PermissibleSpecificLubricantFilmThickness.
        /// </summary>
        public Overridable<double> LubricantFactor
        {
            get { return m_lubricantFactor; }
            set { m_lubricantFactor = value; }
        }

        /// <summary>
        /// Uses the signed LoadSharingFactor, not its absolute value. Example: factor 0.5 and
        /// TransverseUnitLoad 200 at a zero angle give 0.5 × 200 / 1 = 100. At π/6 the cosine is
        /// about 0.866, giving about 115.5. As the angle nears π/2 the divisor nears zero and the
        /// result grows without bound.
        /// </summary>
        public double NormalUnitLoad
        {
            get { return LoadSharingFactor * TransverseUnitLoad / m_cosBaseHelixAngle; }
        }

        public double LocalDynamicViscosity
        {
            get { return m_localDynamicViscosity; }
            set { m_localDynamicViscosity = value; }
        }

        public double LocalKinematicViscosity
        {
            get { return m_localKinematicViscosity; }
            set { m_localKinematicViscosity = value; }
        }

        public Overridable<double> RoughnessFactor
        {
            get { return m_roughnessFactor; }
            set { m_roughnessFactor = value; }
        }

        /// <summary>
        /// Null until assigned; it is only stored here.
        /// </summary>
        public CylindricalGearRatingGeometryDataSource GeometryDataSource
        {
            get { return m_geometryDataSource; }
            set { m_geometryDataSource = value; }
        }

        public double ContactLength
        {
            get { return m_contactLength; }
            set { m_contactLength = value; }
        }

        #endregion Public Properties
    }
}

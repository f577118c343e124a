using System;
using System.ComponentModel;
using CALLEMEX.Gears.Rating;
using CALLEMEX.Gears.Rating.Cylindrical;
using CALLEMEX.Gears.Rating.Iso10300;

namespace CALLEMEX.Gears.Rating.Cylindrical
{
    /// <summary>
    /// The source of the geometry data used in the cylindrical gear rating
    /// </summary>
    [Description("Cylindrical Gear Rating Geometry Data Source")]
    public enum CylindricalGearRatingGeometryDataSource
    {
        /// <summary>
        /// Basic rack
        /// </summary>
        [Description("Basic Rack")]
        BasicRack = 0,

        /// <summary>
        /// Pinion type cutter
        /// </summary>
        [Description("Pinion Type Cutter")]
        PinionTypeCutter = 1,

        /// <summary>
        /// Manufacturing configuration
        /// </summary>
        [Description("Manufacturing Configuration")]
        ManufacturingConfiguration = 2,

        /// <summary>
        /// Rough manufacturing configuration used in place of the finish manufacturing configuration
        /// </summary>
        [Description("Rough Manufacturing Configuration")]
        [RFL("Rough Manufacturing Configuration is used instead of Finish Manufacturing Configuration due to errors.")]
        SubstituteManufacturingConfiguration = 3,

        /// <summary>
        /// Micro geometry of the manufactured gear
        /// </summary>
        [Description("Manufactured Micro Geometry")]
        ManufacturedMicroGeometry = 4
    }
    
    /// <summary>
    /// The rating method
    /// </summary>
    [Description("Rating Method")]
    public enum RatingMethod
    {
        /// <summary>
        /// Rating is carried out to Method B of the selected standard.
        /// </summary>
        [Description("Method B")]
        MethodB,

        /// <summary>
        /// Rating is carried out to Method C of the selected standard, which uses simplified
        /// assumptions in place of Method B's more detailed calculation.
        /// </summary>
        [Description("Method C")]
        MethodC,

        /// <summary>
        /// Rating is carried out to Method A of the selected standard, from full measurement or
        /// analysis of the gear pair.
        /// </summary>
        [Description("Method A")]
        MethodA
    }

    /// <summary>
    /// The choices of the dynamic factor methods
    /// </summary>
    [Description("Dynamic Factor Methods")]
    public enum DynamicFactorMethods
    {
        /// <summary>
        /// Method B
        /// </summary>
        [Description("Method B")]
        MethodB,

        /// <summary>
        ///  Method C
        /// </summary>
        [Description("Method C")]
        MethodC,

        /// <summary>
        /// Select Automatically
        /// </summary>
        [Description("Select Automatically")]
        MethodAuto
    }

    /// <summary>
    /// The gear blank factor calculation
    /// </summary>
    [Description("Gear Blank Factor Calculation Options")]
    public enum GearBlankFactorCalculationOptions
    {
        /// <summary>
        /// The gear blank factor is taken as the average of the values found.
        /// </summary>
        [Description("Average Value")]
        Average = 0,

        /// <summary>
        /// The gear blank factor is taken as the minimum of the values found, the more conservative
        /// choice.
        /// </summary>
        [Description("Minimum Value")]
        Minimum = 1
    }

    /// <summary>
    /// For bevel gears, set the contact pattern enhancements
    /// </summary>
    [Description("Misalignment Contact Pattern Enhancements")]
    public enum MisalignmentContactPatternEnhancements
    {
        /// <summary>
        /// Contact pattern Unproven
        /// </summary>
        [Description("Contact Pattern Unproven")]
        ContactPatternUnproven = 0,

        /// <summary>
        /// Contact pattern Favorable
        /// </summary>
        [Description("Contact Pattern Favourable")]
        ContactPatternFavourable = 1
    }

    /// <summary>
    /// How the points along the mesh are specified for the scuffing calculation, either as roll
    /// angles of a cylindrical gear profile measurement or as a parameter along the line of action.
    /// </summary>
    public enum ScuffingMeshPointMeasurement
    {
        /// <summary>
        /// Cylindrical gear profile measurement UKa
        /// </summary>
        [UXL("RollAngle")]
        [Description("Cylindrical Gear Profile Measurement")]
        CylindricalGearProfileMeasurement,

        /// <summary>
        /// Line of action parameter
        /// </summary>
        [Description("Line Of Action Parameter")]
        LineOfActionParameter
    }

    /// <summary>
    /// The scuffing methods
    /// </summary>
    [Description("Scuffing Methods")]
    public enum ScuffingMethods
    {
        /// <summary>
        /// AGMA 2001-B88
        /// </summary>
        [Description("AGMA 2001-B88 (Old)")]
        AGMA2001B88,

        /// <summary>
        /// AGMA 925-A03
        /// </summary>         
        [Description("AGMA 925-A03 (New)")]
        AGMA925A03
    }
    
    /// <summary>
    /// The options for considering tip relief
    /// </summary>
    [Description("Tip Relief Scuffing Options")]
    public enum TipReliefScuffingOptions
    {
        /// <summary>
        /// To use Micro Geometry
        /// </summary>
        [Description("Calculate using Micro Geometry")]
        MicroGeometry,

        /// <summary>
        /// To use minimum depth micro geometry, limit to optimal
        /// </summary>
        [Description("Calculate using Micro Geometry, Limit to Optimal")]
        MicroGeometryLimited
    }

    /// <summary>
    /// Tooth thicknesses
    /// </summary>
    [Description("Tooth Thicknesses")]
    public enum ToothThicknesses
    {
        /// <summary>
        /// Design
        /// </summary>
        [Description("Design (zero backlash)")]
        DesignThickness = 0,

        /// <summary>
        /// Minimum
        /// </summary>
        [Description("Minimum")]
        MinimumThickness,

        /// <summary>
        /// Average
        /// </summary>
        [Description("Average")]
        [UXL("NominalManufacturedThickness")]
        AverageThickness,

        /// <summary>
        /// Maximum
        /// </summary>
        [Description("Maximum")]
        MaximumThickness
    }
}

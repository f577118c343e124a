/*
 * Declares the option lists used by the gear design, micro-geometry, tooth-contact analysis,
 * manufacturing, optimiser and materials code, spread across several namespaces in one file and
 * holding no logic or state. Each member carries a System.ComponentModel DescriptionAttribute with
 * its display text, and many of the enum types carry one for their own caption; some members also
 * carry RFL or UXL attributes with further text. Outside ThicknessType and ManufactureRating,
 * every value is implicit, counting up from zero in declaration order. Reordering or inserting
 * members therefore renumbers those after them, and the first member is the value an unassigned
 * field of the type holds.
 */
using System;
using System.ComponentModel;

namespace CALLEMEX.Gears.GearDesigns.Cylindrical
{
    /// <summary>
    /// The numeric values are fixed where they matter: the special members sit below zero, so
    /// Unspecified becomes 0, the default of the type, and every real way of specifying thickness
    /// is positive.
    /// </summary>
    [Description("Thickness Type")]
    public enum ThicknessType
    {
        /// <summary>
        /// The three negative members are given explicit values, so adding members further down
        /// never moves them.
        /// </summary>
        [Description("Calculated")]
        Calculated = -3,
        /// <summary>
        /// Carries the same Description text as Calculated, so the displayed text alone does not
        /// tell the two apart; only their values, -2 and -3, differ.
        /// </summary>
        [Description("Calculated")]
        SpecifiedElsewhere = -2,
        [UXL("Standard")]
        [Description("Specification from standard")]
        SpecifiedExternally = -1,
        [Description("Unspecified")]
        Unspecified,
        /// <summary>
        /// From here on values are implicit: NormalThickness is 1 and each following member is one
        /// higher, up to Measured at 11. Inserting a member mid-list renumbers everything after it.
        /// </summary>
        [Description("Normal Thickness")]
        [RFL("Normal tooth thickness at the reference diameter")]
        NormalThickness,
        [Description("Chordal Span")]
        ChordalSpan,
        [Description("Over Balls")]
        OverBalls,
        [RFL("Transverse tooth thickness at the reference diameter")]
        [Description("Transverse Thickness")]
        TransverseThickness,
        [Description("Profile Shift")]
        ProfileShift,
        [RFL("Normal tooth thickness at user-specified diameter")]
        [Description("Normal Thickness At Diameter")]
        NormalThicknessAtDiameter,
        [RFL("Transverse tooth thickness at user-specified diameter")]
        [Description("Transverse Thickness At Diameter")]
        TransverseThicknessAtDiameter,
        [UXL("AddendumModificationFactor")]
        [Description("Profile Shift Coefficient")]
        ProfileShiftCoefficient,
        [Description("Design With Modification Coefficient x")]
        DesignWithModificationCoefficientX,
        [Description("Design With Centre Distance a")]
        DesignWithCenterDistanceA,
        [Description("Measured")]
        Measured
    }

    /// <summary>
    /// UserSpecified is 0 and so the method an unassigned field of this type holds.
    /// </summary>
    [Description("Tip Alteration Coefficient Method")]
    public enum TipAlterationCoefficientMethod
    {
        [RFL("Tip alteration coefficient can be user-specified.")]
        [Description("User-Specified")]
        UserSpecified,
        [Description("B")]
        [RFL("This is a special proportion method which calculates this gears tip alteration coefficient.")]
        B,
        [RFL("A standard clearance to the mating gear root is achieved by calculating this gears tip alteration coefficient.\r\nThe calculation method is published in the Gear Handbook 2nd edition (齿轮手册) 2 -18.")]
        [Description("C")]
        C,
    }

    /// <summary>
    /// Nominal takes 0, so Minimum, Average and Maximum are 1, 2 and 3. TolerancedMetalMeasurements
    /// below numbers the same three levels 0, 1 and 2, so the two types are offset by one: Average
    /// is 2 here while AverageThickness is 1.
    /// </summary>
    public enum ToleranceExtents
    {
        [Description("Nominal")]
        Nominal,
        [Description("Minimum")]
        Minimum,
        [Description("Average")]
        Average,
        [Description("Maximum")]
        Maximum
    }

    /// <summary>
    /// Has no nominal member, so its default is MinimumThickness at 0.
    /// </summary>
    [Description("Toleranced Metal Measurements")]
    public enum TolerancedMetalMeasurements
    {
        [Description("Minimum Thickness")]
        MinimumThickness,
        [Description("Average Thickness")]
        AverageThickness,
        [Description("Maximum Thickness")]
        MaximumThickness
    }

    /// <summary>
    /// Members run from fully open at 0 to closed at 2, with PartiallyOpen between them at 1.
    /// </summary>
    [Description("Type Of Mechanism Housing")]
    public enum TypeOfMechanismHousing
    {
        [Description("Open With Unimpeded Entry Of Air")]
        CompletelyOpen,
        [Description("Partially Open Housing (specify a percentage)")]
        PartiallyOpen,
        [Description("Closed Housing")]
        CompletelyClosed
    }
}

namespace CALLEMEX.Gears.GearDesigns.Cylindrical.MicroGeometry
{
    /// <summary>
    /// DefiningGear is 0 here and in DrawDefiningGearOrBoth, so both types default to the defining
    /// gear, while TotalMesh and Both are each 1. They are still separate types, and moving a value
    /// between them needs a cast.
    /// </summary>
    public enum DefiningGearOrTotalMesh
    {
        [Description("Defining Gear")]
        DefiningGear,
        [Description("Total for Mesh (Sum of both gears)")]
        TotalMesh
    }

    [Description("Draw Defining Gear Or Both")]
    public enum DrawDefiningGearOrBoth
    {
        [Description("Defining Gear")]
        DefiningGear,
        [Description("Both")]
        Both
    }

    public enum LdpExternalMicroGeometryType
    {
        [Description("Trace")]
        Trace,
        [Description("Topology")]
        Topology,
        [Description("Matrix Topology")]
        MatrixTopology
    }

    /// <summary>
    /// Members come in pairs: each multiple-profiles or multiple-leads form is followed by a
    /// variant that adds a single trace of the other kind, giving values 0 to 3.
    /// </summary>
    [Description("Measured Map Data Types")]
    public enum MeasuredMapDataTypes
    {
        [Description("Multiple Profiles")]
        MultipleProfiles,
        [Description("Multiple Profiles, One Lead")]
        MultipleProfilesOneLead,
        [Description("Multiple Leads")]
        MultipleLeads,
        [Description("Multiple Leads, One Profile")]
        MultipleLeadsOneProfile
    }

    /// <summary>
    /// TotalLeadNominal sits last at 3 rather than beside TotalLead at 0. The profile chart enum
    /// follows the same pattern, with TotalProfileNominal at 5.
    /// </summary>
    public enum MicroGeometryLeadToleranceCharts
    {
        [Description("Total Lead")]
        TotalLead,
        [Description("Lead Form")]
        LeadForm,
        [Description("Lead Slope")]
        LeadSlope,
        [Description("Total Lead (Nominal)")]
        TotalLeadNominal
    }

    public enum MicroGeometryProfileToleranceCharts
    {
        [Description("Total Profile")]
        TotalProfile,
        [Description("Profile Form")]
        ProfileForm,
        /// <summary>
        /// The numeric suffix in each slope member's name matches the face-width percentage in its
        /// display text (10, 50 or 90). The three slope members take values 2, 3 and 4.
        /// </summary>
        [Description("Profile Slope 10% Face Width")]
        ProfileSlope10,
        [Description("Profile Slope 50% Face Width")]
        ProfileSlope50,
        [Description("Profile Slope 90% Face Width")]
        ProfileSlope90,
        [Description("Total Profile Nominal")]
        TotalProfileNominal
    }

    /// <summary>
    /// Its members have no DescriptionAttribute, unlike most enums here; MicroGeometry is 0 and so
    /// the default.
    /// </summary>
    public enum WhichViewAreMicroGeometryOptionsFor
    {
        MicroGeometry,
        LTCA3D
    }
}

namespace CALLEMEX.Gears.GearDesigns.Cylindrical.ThicknessStockAndBacklash
{
    /// <summary>
    /// None is 0, so an unassigned finish stock type means no finish stock. The member names Design
    /// and Toleranced differ from their display texts.
    /// </summary>
    [Description("Finish Stock Type")]
    public enum FinishStockType
    {
        [Description("None")]
        [RFL("When there is no finishing process, there is no finish stock.")]
        None,
        [Description("Single Value")]
        [RFL("The rough tooth thickness tolerance will follow the finished tooth thickness tolerance.")]
        Design,
        [Description("Toleranced Value")]
        [RFL("Finish stock tolerance can be specified or it can be determined by specification of the rough tooth thickness.")]
        Toleranced
    }
}

namespace CALLEMEX.Gears.GearDesigns.Face
{
    /// <summary>
    /// Chooses between two input forms, a face width with its offset or an inner and an outer
    /// diameter. FaceWidthAndFaceWidthOffset is 0 and so the default.
    /// </summary>
    [Description("Face Gear Diameter Face Width Specification Method")]
    public enum FaceGearDiameterFaceWidthSpecificationMethod
    {
        [Description("Face Width and Face Width Offset")]
        FaceWidthAndFaceWidthOffset,
        [Description("Inner and Outer Diameter")]
        InnerAndOuterDiameter,
    }
}

namespace CALLEMEX.Gears.GearDesigns.Hypoid
{
    /// <summary>
    /// Automotive is 0 and so the default application.
    /// </summary>
    public enum HypoidGearSetApplications
    {
        [Description("Automotive")]
        Automotive,
        [Description("General Industrial")]
        GeneralIndustrial,
        [Description("Aircraft")]
        Aircraft
    }
}

namespace CALLEMEX.Gears.GearDesigns.KlingelnbergConical
{
    /// <summary>
    /// Member names are the display texts with spaces removed, because C# identifiers can't hold
    /// spaces. Values run from 0 for FK41B to 4 for AMK1602.
    /// </summary>
    public enum KlingelnbergConicalCutterMachine
    {
        [Description("FK41 B")]
        FK41B,
        [Description("KNC 40")]
        KNC40,
        [Description("KNC 60")]
        KNC60,
        [Description("AMK 855")]
        AMK855,
        [Description("AMK 1602")]
        AMK1602,
    }
}

namespace CALLEMEX.Gears.GearSetParetoOptimiser
{
    /// <summary>
    /// AllFeasibleCandidates is 0 and so the default display choice; values rise to 3 for
    /// CandidatesSelectedInChart.
    /// </summary>
    [Description("Candidate Display Choice")]
    public enum CandidateDisplayChoice
    {
        [Description("All Feasible Candidates")]
        AllFeasibleCandidates,

        [Description("Candidates After Filtering")]
        FilteredCandidates,

        [Description("Dominant Candidates")]
        DominantCandidates,

        [Description("Candidates Selected in Chart")]
        CandidatesSelectedInChart,
    }

    /// <summary>
    /// Larger is 0, so an unassigned choice means larger values.
    /// </summary>
    [Description("Larger Or Smaller")]
    public enum LargerOrSmaller
    {
        [Description("Larger Values")]
        Larger,

        [Description("Smaller Values")]
        Smaller
    }
}

namespace CALLEMEX.Gears.LTCA
{
    /// <summary>
    /// AccurateClippingUsingSolve is 0 and so the default. The names of the two polygon-boundary
    /// methods differ only in the plane they name: tangent at 1 and projection at 2.
    /// </summary>
    public enum ClippingMethodForBevelTCA
    {
        [Description("Accurate Clipping Using Solve")]
        AccurateClippingUsingSolve,
        [Description("Clip to Polygon Boundary In Tangent Plane")]
        ClipToPolygonBoundaryInTangentPlane,
        [Description("Clip to Polygon Boundary In Projection Plane")]
        ClipToPolygonBoundaryInProjectionPlane,
    }

    /// <summary>
    /// Values follow declaration order, from MaxPressure at 0 to GapBetweenUnloadedFlanksTransverse
    /// at 25. Inserting a result type shifts the numbers of all the later ones.
    /// </summary>
    [Description("Contact Result Type")]
    public enum ContactResultType
    {
        [Description("Max Pressure")]
        MaxPressure,
        [Description("Force per Unit Length")]
        ForcePerUnitLength,
        [Description("Hertzian Contact Half Width")]
        HertzianContactHalfWidth,
        [Description("Max Shear Stress")]
        MaxShearStress,
        [Description("Depth of Max Shear Stress")]
        DepthOfMaxSheerStress,
        [Description("Total Deflection for Mesh")]
        TotalDeflection,
        [Description("Sliding Velocity")]
        SlidingVelocity,
        [Description("Pressure Velocity (PV)")]
        MaxPressureTimesSlidingSpeed,
        [Description("Minimum Film Thickness (ISO/TR 15144-1:2014)")]
        [RFL("Formulation is based on Dowson and Higginson (1966)")]
        MinimumFilmThickness,
        [Description("Specific Film Thickness (ISO/TR 15144-1:2014)")]
        [RFL("Ratio of minimum film thickness to arithmetic surface roughness")]
        SpecificFilmThickness,
        [Description("Micropitting Safety Factor (ISO/TR 15144-1:2014)")]
        MicroPittingSafetyFactor,
        [Description("Micropitting Flash Temperature (ISO/TR 15144-1:2014)")]
        [RFL("Based on Theyse (1967)")]
        MicropittingFlashTemperature,
        [Description("Micropitting Contact Temperature (ISO/TR 15144-1:2014)")]
        [RFL("This is the sum of bulk temperature and flash temperature")]
        ContactTemperature,
        [Description("Coefficient of Friction (Benedict and Kelley)")]
        CoefficientOfFriction,
        [Description("Sliding Power Loss")]
        [RFL("Uses coefficient of friction calculated by Benedict and Kelley")]
        SlidingPowerLoss,
        /// <summary>
        /// The scuffing results come in three blocks, one per standard named in the display texts,
        /// with values 15 to 17, 18 to 20 and 21 to 23. The AGMA block reports a probability where
        /// the other two report a safety factor.
        /// </summary>
        [Description("Scuffing Flash Temperature (ISO/TR 13989-1:2000)")]
        ISO13989ScuffingFlashTemperature,
        [Description("Scuffing Contact Temperature (ISO/TR 13989-1:2000)")]
        ISO13989ScuffingContactTemperature,
        [Description("Scuffing Safety Factor (ISO/TR 13989-1:2000)")]
        ISO13989ScuffingSafetyFactor,
        [Description("Scuffing Flash Temperature (AGMA 925-A03)")]
        AGMA925ScuffingFlashTemperature,
        [Description("Scuffing Contact Temperature (AGMA 925-A03)")]
        AGMA925ScuffingContactTemperature,
        [Description("Probability of Scuffing (AGMA 925-A03)")]
        AGMA925ProbabilityOfScuffing,
        [Description("Scuffing Flash Temperature (DIN 3990-4:1987)")]
        DIN3990ScuffingFlashTemperature,
        [Description("Scuffing Contact Temperature (DIN 3990-4:1987)")]
        DIN3990ScuffingContactTemperature,
        [Description("Scuffing Safety Factor (DIN 3990-4:1987)")]
        DIN3990ScuffingSafetyFactor,
        /// <summary>
        /// These two gap results, 24 and 25, differ only in whether the flanks are loaded or
        /// unloaded; both display texts say transverse.
        /// </summary>
        [Description("Gap Between Loaded Flanks - Transverse")]
        GapBetweenLoadedFlanksTransverse,
        [Description("Gap Between Unloaded Flanks - Transverse")]
        GapBetweenUnloadedFlanksTransverse,
    }

    /// <summary>
    /// CalculatedByStandard is 0 and so the default source, although its display text is just
    /// Standard. AdvancedLTCA at 3 is a separate value from LTCA at 2.
    /// </summary>
    public enum CylindricalDataSource
    {
        [Description("Standard")]
        CalculatedByStandard,
        [Description("User-Specified")]
        UserDefined,
        [Description("LTCA")]
        LTCA,
        [Description("Advanced LTCA")]
        AdvancedLTCA
    }

    /// <summary>
    /// MinMaxContactPressureInIdealArea is 0 and so the default objective; its display text leaves
    /// out the ideal-area part of the name.
    /// </summary>
    public enum OptimisationObjectiveFunction
    {
        [Description("Minimise Max Contact Pressure")]
        MinMaxContactPressureInIdealArea,
        [Description("Minimise Overlap Area of Actual and Ideal Contact")]
        MinOverlapArea
    }

    /// <summary>
    /// FullView is 0 and so the default. The other members are the full upper section (1), the full
    /// lower section (2) and the right (3) and left (4) sides of the lower section.
    /// </summary>
    public enum TIFFDrawingViewType
    {
        [Description("Full View")]
        FullView,
        [Description("Full Upper Section")]
        UpperSectionFull,
        [Description("Full Lower Section")]
        LowerSectionFull,
        [Description("Lower Section - Right Side")]
        LowerSectionRightSide,
        [Description("Lower Section - Left Side")]
        LowerSectionLeftSide
    }

    /// <summary>
    /// FindleyStress is 0 and so the default result; values run to 4 for VonMisesStress.
    /// </summary>
    public enum TIFFResultType
    {
        [Description("Findley Stress")]
        FindleyStress,
        [Description("Crack Initiation Risk Factor")]
        CrackInitRiskFactor,
        [Description("Max Shear Amplitude")]
        MaxShearAmplitude,
        [Description("Max Normal Stress")]
        MaxNormalStress,
        [Description("Von Mises Stress")]
        VonMisesStress,
    }

    /// <summary>
    /// Yes is 0 and No is 1, the reverse of a bool's false-0 and true-1 order. Casting to or from
    /// an integer as if the value were a flag therefore inverts its meaning. SpecifyForEachMesh is
    /// 2.
    /// </summary>
    [Description("Use Advanced LTCA Options")]
    public enum UseAdvancedLTCAOptions
    {
        [Description("Yes")]
        Yes,
        [Description("No")]
        No,
        [Description("Specify for each mesh")]
        SpecifyForEachMesh
    }
}

namespace CALLEMEX.Gears.Manufacturing.Bevel
{
    /// <summary>
    /// CradleStyle is 0 and so the default machine type.
    /// </summary>
    [Description("Machine Types")]
    public enum MachineTypes
    {
        [Description("Cradle Style")]
        CradleStyle,
        [Description("Phoenix Style")]
        PhoenixStyle,
        [Description("UnCoupled")]
        UnCoupled
    }

    /// <summary>
    /// Unknown sits at 2 rather than first, so an unassigned value reads as CompatibleWith608609610
    /// (0), not Unknown. G17 is 3.
    /// </summary>
    [Description("Wheel Format Machine Types")]
    public enum WheelFormatMachineTypes
    {
        [Description("Compatible With NO.608 609 610")]
        CompatibleWith608609610,
        [Description("Compatible With NO.606 607")]
        CompatibleWith606607,
        [Description("Unknown")]
        Unknown,
        [Description("G17")]
        G17
    }
}

namespace CALLEMEX.Gears.Manufacturing.Cylindrical
{
    /// <summary>
    /// Values run from BottomLand at 0 to TopLand at 5 in declaration order.
    /// </summary>
    [Description("Cutter Flank Sections")]
    public enum CutterFlankSections
    {
        [Description("Bottom Land/Topping")]
        BottomLand,
        [Description("Semi-topping")]
        SemiTopping,
        [Description("Main Profile")]
        MainProfile,
        [Description("Protuberance Blade")]
        ProtuberanceBlade,
        [Description("Tip Fillet")]
        TipFillet,
        [Description("Top Land")]
        TopLand
    }

    /// <summary>
    /// None sits at 5 among the methods rather than at 0, so an unassigned finishing method is
    /// Hobbing, not None. PlungeShaving follows None at 6.
    /// </summary>
    [Description("Cylindrical Mft Finishing Methods")]
    public enum CylindricalMftFinishingMethods
    {
        [Description("Hobbing")]
        Hobbing,
        [Description("Shaping")]
        Shaping,
        [Description("Shaving")]
        Shaving,
        [Description("Form Wheel Grinding")]
        FormWheelGrinding,
        [Description("Worm Grinding")]
        WormGrinding,
        [Description("None")]
        None,
        [Description("Plunge Shaving with Microgeometry")]
        [UXL("Plunge Shaving")]
        PlungeShaving
    }

    /// <summary>
    /// Hobbing (0) and Shaping (1) carry the same names and values as in
    /// CylindricalMftFinishingMethods, so these two are the only members that match between the
    /// types by number.
    /// </summary>
    [Description("Cylindrical Mft Roughing Methods")]
    public enum CylindricalMftRoughingMethods
    {
        [Description("Hobbing")]
        Hobbing,
        [Description("Shaping")]
        Shaping,
    }

    /// <summary>
    /// WorstISO is 0 and so the default method.
    /// </summary>
    public enum FilletOptimisationMethods
    {
        [Description("Worst Critical Section, ISO fillet radius")]
        WorstISO,
        [Description("ISO 6336")]
        ISO
    }

    /// <summary>
    /// Left is 0 and Right is 1. Direction further down also starts with Left and Right at 0 and 1,
    /// then adds Up and Down.
    /// </summary>
    [Description("Flank")]
    public enum Flank
    {
        [Description("Left Flank")]
        Left,
        [Description("Right Flank")]
        Right
    }

    /// <summary>
    /// Values run from 0 for TipCircle to 5 for RootCircle. MainProfile is 2, the same number it
    /// has in CutterFlankSections.
    /// </summary>
    public enum FlankSections
    {
        [Description("Tip Circle")]
        TipCircle,
        [Description("Chamfer Profile")]
        ChamferProfile,
        [Description("Main Profile")]
        MainProfile,
        [Description("Transition Line")]
        TransitionLine,
        [Description("Fillet Profile")]
        FilletProfile,
        [Description("Root Circle")]
        RootCircle
    }
    /// <summary>
    /// Edge types to be used to model the cutting edge of the tool. 
    /// </summary>
    [Description("Hob Edge Types")]
    public enum HobEdgeTypes
    {
        /// <summary>
        /// Arc is 0, so an unassigned edge type is an arc.
        /// </summary>
        [Description("Arc")]
        Arc,
        [Description("Catmull-Rom Spline")]
        CatmullRomSpline,
    }

    /// <summary>
    /// The virtual minimum, average and maximum members are each 3 above their plain counterparts
    /// (MinThickness 0 becomes VirtualMinThickness 3). NominalThickness (7) and
    /// VirtualNominalThickness (8) differ by one, with MinimumActiveProfile at 6 between the
    /// groups, so arithmetic on these values must allow for both spacings.
    /// </summary>
    public enum SimulationTypes
    {
        [Description("Minimum S_n")]
        MinThickness,
        [Description("Average S_n")]
        MidThickness,
        [Description("Maximum S_n")]
        MaxThickness,
        [Description("Minimum S_n (Virtual)")]
        VirtualMinThickness,
        [Description("Average S_n (Virtual)")]
        VirtualMidThickness,
        [Description("Maximum S_n (Virtual)")]
        VirtualMaxThickness,
        [Description("Minimum Active Profile")]
        MinimumActiveProfile,
        [Description("Nominal S_n")]
        NominalThickness,
        [Description("Nominal S_n (Virtual)")]
        VirtualNominalThickness,
    }

    /// <summary>
    /// Carries no Description attributes; Lead is 0, Profile is 1 and Pitch is 2.
    /// </summary>
    public enum ToleranceTypes
    {
        Lead,
        Profile,
        Pitch
    }
}

namespace CALLEMEX.Gears.Manufacturing.Cylindrical.AxialAndPlungeShavingDynamics
{
    /// <summary>
    /// DesignedGear is 0, so an unassigned source is the gear without tolerances; ManufacturedGear
    /// is 1.
    /// </summary>
    [Description("Active Profile Range Calculation Source")]
    public enum ActiveProfileRangeCalculationSource
    {
        [Description("Designed Gear (without tolerances)")]
        DesignedGear,
        [Description("Manufactured Gear (with tolerances)")]
        ManufacturedGear
    }

    /// <summary>
    /// Its members carry no Description attributes. The first four, 0 to 3, give every Min and Max
    /// pairing of the two name parts, and DesignedGear follows at 4.
    /// </summary>
    public enum RedressingType
    {
        MinSSPMinESP,
        MinSSPMaxESP,
        MaxSSPMinESP,
        MaxSSPMaxESP,
        DesignedGear
    }
}

namespace CALLEMEX.Gears.Manufacturing.Cylindrical.HobbingProcessSimulationNew
{
    /// <summary>
    /// RoughProcessSimulation is 0 and so the default.
    /// </summary>
    [Description("Active Process Method")]
    public enum ActiveProcessMethod
    {
        [Description("Rough Process Simulation")]
        RoughProcessSimulation,
        [Description("Finish Process Simulation")]
        FinishProcessSimulation
    }

    /// <summary>
    /// NewtonRaphson is 0 and so the default method.
    /// </summary>
    [Description("Analysis Method")]
    public enum AnalysisMethod
    {
        [Description("Newton Raphson")]
        NewtonRaphson,
        [Description("Heuristic Search")]
        HeuristicSearch
    }

    /// <summary>
    /// ConstantCentreDistanceOffset is 0 and so the default; the parabolic curve is 1 and the
    /// specified gear lead modification is 2.
    /// </summary>
    [Description("Centre Distance Offset Method")]
    public enum CentreDistanceOffsetMethod
    {
        [Description("Constant Centre Distance Offset")]
        ConstantCentreDistanceOffset,
        [Description("Parabolic Curve For Centre Distance Offset")]
        ParabolicCurveForCentreDistanceOffset,
        [Description("Specified Gear Lead Modification")]
        SpecifiedGearLeadModification,
    }
}

namespace CALLEMEX.Gears.Manufacturing.Cylindrical.PlungeShaving
{
    /// <summary>
    /// Values run from 0 to 10 in declaration order. Several member names differ from their display
    /// texts (OutputGear, for example, is shown as Real Shaved Gear Tooth Surface), so code must
    /// match on the member, not on the text.
    /// </summary>
    [Description("Chart Type")]
    public enum ChartType
    {
        [Description("Flank Profile")]
        FlankProfile,
        [Description("Lead Modifications")]
        LeadModification,
        [Description("Shaver Profile Modifications in Plane")]
        ShaverProfileModificationInPlane,
        [Description("Shaver Radius Range")]
        ShaverRadiusRange,
        [Description("Shaver Tooth Surface")]
        ShaverTooth,
        [Description("Real Shaved Gear Tooth Surface")]
        OutputGear,
        [Description("Real Shaved Gear Lead Modifications")]
        LeadModificationBackAgain,
        [Description("Real Shaved Gear Profile Modifications in Plane")]
        ShavedGearProfileModificationInPlane,
        [Description("Real Shaved Gear Total Flank Modification")]
        FlankProfileBackAgain,

        [Description("Difference Between Input Gear and Real Shaved Gear")]
        FlankDifference,

        [Description("Difference Between Input Gear and Real Shaved Gear in Plane")]
        FlankDifferenceInPlane
    }

    /// <summary>
    /// NormalToInvolute is 0 and so the default method.
    /// </summary>
    [Description("Micro Geometry Definition Method")]
    public enum MicroGeometryDefinitionMethod
    {
        [Description("Normal to Involute")]
        NormalToInvolute,
        [Description("Arc Length")]
        ArcLength,
        [Description("Radial Projection (Helical)")]
        RadialProjectionHelical,
    }

    /// <summary>
    /// DesignAndManufacturing (2) is a value of its own, not a bit combination of Design (0) and
    /// Manufacturing (1). The type has no Flags attribute, and Design at 0 could not be combined
    /// anyway.
    /// </summary>
    [Description("Micro Geometry Definition Type")]
    public enum MicroGeometryDefinitionType
    {
        [Description("Design Mode Micro Geometry")]
        Design,
        [Description("Manufacturing Mode Micro Geometry")]
        Manufacturing,
        [Description("Design Mode + Manufacturing Mode Micro Geometry")]
        DesignAndManufacturing,
        [Description("Modified Micro Geometry")]
        Modified
    }
}

namespace CALLEMEX.Gears.Manufacturing.Cylindrical.ProcessSimulation
{
    /// <summary>
    /// Left is 0, Right 1, Up 2 and Down 3; the members have no Description attributes.
    /// </summary>
    public enum Direction
    {
        Left,
        Right,
        Up,
        Down
    }
}

namespace CALLEMEX.Gears.Materials
{
    /// <summary>
    /// Constant is 0 and so the default specification method.
    /// </summary>
    [Description("ISO 14179 Part 1 Constant C1 Specification Method")]
    public enum ISO14179Part1ConstantC1SpecificationMethod
    {
        [Description("Constant")]
        Constant,
        [Description("Function of Load Intensity")]
        FunctionOfLoadIntensity
    }

    /// <summary>
    /// NormalizedLowCarbonSteelCastSteels is 0 and so the default class; values run to 7 for
    /// WroughtSteelsNitrocarburized.
    /// </summary>
    public enum Iso10300GearMaterialClasses
    {
        [Description("Normalized Low Carbon Steel/Cast Steels")]
        NormalizedLowCarbonSteelCastSteels,
        [Description("Cast Iron")]
        CastIron,
        [Description("Through Hardened Wrought Steels")]
        ThroughHardenedWroughtSteels,
        [Description("Through Hardened Cast Steels")]
        ThroughHardenedCastSteels,
        [Description("Case-Hardened Wrought Steel")]
        CaseHardenedWroughtSteel,
        [Description("Flame Or Induction Hardened Wrought Or Cast Steels")]
        FlameOrInductionHardenedWroughtOrCastSteels,
        [Description("Nitrided Wrought Steels Or Nitriding Steels Or Through Hardening Steels, Nitrided")]
        NitridedWroughtSteelsOrNitridingSteelsOrThroughHardeningSteelsNitridedidedSteel,
        [Description("Wrought Steels, Nitrocarburized")]
        WroughtSteelsNitrocarburized,
    }

    /// <summary>
    /// TemperedSteel is 0 and so the default class.
    /// </summary>
    public enum KlingelnbergConicalGearMaterialClasses
    {
        [Description("Tempered Steel")]
        TemperedSteel,
        [Description("Nitrided Steel")]
        NitridedSteel,
        [Description("Case-Hardened Steel")]
        CaseHardenedSteel,
    }

    /// <summary>
    /// Each member's value equals the digit in its name and display text, so casting a rating to
    /// int gives the rating itself; for example, (int)ManufactureRating._7 is 7. The leading
    /// underscore is needed because a C# identifier can't start with a digit.
    /// </summary>
    [Description("Manufacture Rating")]
    public enum ManufactureRating
    {
        [Description("0")]
        _0 = 0,
        [Description("1")]
        _1 = 1,
        [Description("2")]
        _2 = 2,
        [Description("3")]
        _3 = 3,
        [Description("4")]
        _4 = 4,
        [Description("5")]
        _5 = 5,
        [Description("6")]
        _6 = 6,
        [Description("7")]
        _7 = 7,
        [Description("8")]
        _8 = 8,
        [Description("9")]
        _9 = 9,
        [Description("10")]
        _10 = 10,
    }

    /// <summary>
    /// Aluminium is 0 and Vanadium is 10. The order is not alphabetical, since Nickel (4) comes
    /// before Manganese (5).
    /// </summary>
    public enum MaterialElements
    {
        [Description("Aluminium (Al)")]
        Aluminium,
        [Description("Boron (B)")]
        Boron,
        [Description("Carbon (C)")]
        Carbon,
        [Description("Chromium (Cr)")]
        Chromium,
        [Description("Nickel (Ni)")]
        Nickel,
        [Description("Manganese (Mn)")]
        Manganese,
        [Description("Molybdenum (Mo)")]
        Molybdenum,
        [Description("Silicon (Si)")]
        Silicon,
        [Description("Titanium (Ti)")]
        Titanium,
        [Description("Tungsten (W)")]
        Tungsten,
        [Description("Vanadium (V)")]
        Vanadium
    }

    /// <summary>
    /// AGMA is 0 and Gleason is 1 both here and in SNCurveDefinition, but the third member differs:
    /// ISO here and Custom there, each at 2.
    /// </summary>
    [Description("Rating Methods")]
    public enum RatingMethods
    {
        [Description("AGMA 2003-C10")]
        AGMA,
        [Description("Gleason")]
        Gleason,
        [Description("ISO 10300:2014")]
        ISO
    }

    [Description("SN Curve Definition")]
    public enum SNCurveDefinition
    {
        [Description("AGMA")]
        AGMA,
        [Description("Gleason")]
        Gleason,
        [Description("Custom")]
        Custom
    }
}

namespace CALLEMEX.Gears.MicroGeometry
{
    /// <summary>
    /// UserSpecified is 0 in both evaluation-limit enums but last (2) in the two relief-evaluation
    /// enums below. The defaults therefore differ: user-specified for the limits, and RootForm or
    /// TipForm for the reliefs.
    /// </summary>
    [Description("Location Of Evaluation Lower Limit")]
    public enum LocationOfEvaluationLowerLimit
    {
        [Description("User-Specified")]
        UserSpecified,
        [Description("Root Form")]
        RootForm,
        [Description("Start of Root Relief")]
        RootReliefStart,
    }

    [Description("Location Of Evaluation Upper Limit")]
    public enum LocationOfEvaluationUpperLimit
    {
        [Description("User-Specified")]
        UserSpecified,
        [Description("Tip Form")]
        TipForm,
        [Description("Start of Tip Relief")]
        TipReliefStart,
    }

    [Description("Location Of Root Relief Evaluation")]
    public enum LocationOfRootReliefEvaluation
    {
        [Description("Root Form")]
        RootForm,
        [Description("Lower Evaluation Limit")]
        LowerEvaluationLimit,
        [Description("User-Specified")]
        UserSpecified
    }

    [Description("Location Of Tip Relief Evaluation")]
    public enum LocationOfTipReliefEvaluation
    {
        [Description("Tip Form")]
        TipForm,
        [Description("Upper Evaluation Limit")]
        UpperEvaluationLimit,
        [Description("User-Specified")]
        UserSpecified
    }

    /// <summary>
    /// No is 0 and so the default, so unless another option is chosen, the main-profile relief is
    /// superimposed on the root relief.
    /// </summary>
    [Description("Main Profile Relief Ends At The Start Of Root Relief Option")]
    public enum MainProfileReliefEndsAtTheStartOfRootReliefOption
    {
        [Description("No")]
        [RFL("The relief specified on the main profile (linear and barrelling) is superimposed with the specified root reliefs")]
        No,
        [Description("Yes")]
        [RFL("The relief specified on the main profile (linear and barrelling) ends at the start of specified root relief")]
        Yes,
        [Description("Only When Non Zero Root Relief")]
        [RFL("If the root relief is non zero, the relief specified on the main profile (linear and barrelling) ends at the start of specified root relief. If the root relief is zero the reliefs specified on the main profile continue down to the root form diameter")]
        OnlyWhenNonZero
    }
}

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Linq.Expressions;
using System.Xml;
using CALLEMEX.Gears.Manufacturing.Cylindrical;
using CALLEMEX.Geometry.TwoD.Curves;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.Translation;

namespace CALLEMEX
{
    /// <summary>
    /// Base design for real cutters of cylindrical gears, with an optional custom blade shape.
    /// </summary>
    [Description("Cylindrical Gear Real Cutter Design")]
    public abstract class CylindricalRealCutterWizard : RealCutterDesign, ICutterDrawing, IProfileSource, ZSO
    {
        #region Fields
        /// <summary>
        /// Factor applied to the module to give the default normal base pitch comparison tolerance.
        /// </summary>
        public const double DefaultComparisonToleranceFactor = 0.001;

        /// <summary>
        /// Determines if the design has tolerances
        /// </summary>
        [StoredField("HasTolerances")]
        private bool m_HasTolerances;

        /// <summary>
        /// Marks whether a custom blade shape is specified
        /// </summary>
        [StoredField("SpecifyCutterBlade")]
        private bool m_SpecifyCutterBlade;

        /// <summary>
        /// A custom blade shape. Created the first time a custom blade is specified.
        /// </summary>
        [StoredField("SpecifiedCutterProfile")]
        private CustomCutterCurve m_SpecifiedCutterProfile;
 
        /// <summary>
        /// Gets and sets number of points for reporting fillet shape
        /// </summary>
        [StoredField("NumberOfPointsForReportingFillet")]
        private Overridable<int> m_NumberOfPointsForReportingFillet;

        /// <summary>
        /// Number of points for reporting main blade shape.
        /// </summary>
        [StoredField("NumberOfPointsForReportingMainBlade")]
        private Overridable<int> m_NumberOfPointsForReportingMainBlade;
        #endregion

        #region Abstract Members
        /// <summary>
        /// Parameters describing the cutter.
        /// </summary>
        public abstract CutterParameter[] CutterParameters { get; }

        /// <summary>
        /// Recalculates the cutter.
        /// </summary>
        public abstract void RecalculateCutter();

        /// <summary>
        /// Nominal cutter shape.
        /// </summary>
        public abstract CylindricalCutterShape NominalCutter { get; }

        /// <summary>
        /// Alternative cutter shape.
        /// </summary>
        public abstract CylindricalCutterShape AlternativeCutter { get; }

        /// <summary>
        /// Generated cutter shape.
        /// </summary>
        public abstract CylindricalCutterShape GeneratedCutter { get; }

        /// <summary>
        /// Sets up the cutter for the given gear.
        /// </summary>
        public abstract void SetUp(CylindricalGearDesign gear, ManufacturingConfiguration configuration, CuttingSimulation simulation, CutterSetupOptions options, SetupReport report = null);
        #endregion

        #region Constructor
        /// <summary>
        /// This constructor should be called by NamedDatabase.Create only.
        /// </summary>
        [Obsolete("This constructor should be called by NamedDatabase.Create only.")]
        protected CylindricalRealCutterWizard()
        {
            this.m_NumberOfPointsForReportingFillet = new Overridable<int> { Overridden = false };
            this.m_NumberOfPointsForReportingMainBlade = new Overridable<int> { Overridden = false };
            this.m_NormalBasePitchMatchingTolerance = new Overridable<double> { Overridden = false };
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CylindricalRealCutterWizard"/> class.
        /// </summary>
        /// <param name="cylindricalGearDesign"></param>
        protected CylindricalRealCutterWizard(CylindricalRealCutterWizard cylindricalGearDesign)
            : base(cylindricalGearDesign)
        {
            this.m_NumberOfPointsForReportingFillet = new Overridable<int> { Overridden = false };
            this.m_NumberOfPointsForReportingMainBlade = new Overridable<int> { Overridden = false };
            this.m_NormalBasePitchMatchingTolerance = new Overridable<double> { Overridden = false };
        }
        #endregion
        #region Cylindrical Design Process
        /// <summary>
        /// Reads the additional XML data and restores the custom blade shape.
        /// </summary>
        /// <param name="element">the XML element to read the data from</param>
        /// <param name="progress">used for progress calculation</param>
        public override void ReadAdditionalXml(System.Xml.XmlElement element, TaskProgress progress)
        {
            base.ReadAdditionalXml(element, progress);

            // A stored blade loses its runtime links on load. They are restored here: drawing
            // origin and pressure angle first, because ScaleAndMove depends on them, then the
            // nominal profile and change notifications.
            if (m_SpecifiedCutterProfile != null)
            {
                foreach (var ccp in m_SpecifiedCutterProfile.ChildSections.OfType<CustomCutterCurve>())
                {
                    ccp.DrawingOrigin = DrawingOrigin;
                    ccp.NormalPressureAngle = NormalPressureAngle;
                }
                m_SpecifiedCutterProfile.ChildSections.OfType<CustomCutterCurve>().ToList().ForEach(sz => sz.ScaleAndMove());
                m_SpecifiedCutterProfile.ChildSections.OfType<CustomCutterSection>().ToList().ForEach(sz => sz.ScaleAndMove());
                m_SpecifiedCutterProfile.NominalProfile = NominalCutter.CreateProfileCopy();
                foreach (var ltx in m_SpecifiedCutterProfile.ChildSections.OfType<CustomProfileElement>())
                {
                    ltx.Changed = SchemaHelper.Or(ltx.Changed, this);
                }
            }
        }
        #endregion

        protected override void SetTranslations(XmlElement element)
        {
            Trace.Assert(NominalCutter != null, "Nominal cutter could not be created.");

            base.SetTranslations(element);
        }

        /// <summary>
        /// Yields a list of options that are allowed for a certain drawing. Empty if the drawing is not supported.
        /// </summary>
        /// <param name="drawing">The name of the drawing to be drawn</param>
        /// <returns>List of options</returns>
        public List<DrawingOption> OptionsForDrawing(string drawing)
        {
            // With parameter errors, no options are offered, so callers never touch a nominal
            // cutter that may be invalid.
            if (!DesignParameterErrors && NominalCutter.DrawingName == drawing)
                return NominalCutter.AlternativeOptions;
            return new List<DrawingOption>();
        }

        /// <summary>
        /// Draws the specified drawing with the given options.
        /// If the drawing is not supported, an exception is thrown.
        /// </summary>
        /// <param name="drawingName"></param>
        /// <param name="selectedDrawingOptions"></param>
        /// <exception cref="InvalidOperationException"/>
        /// <returns>The drawable for the given drawing</returns>
        public Drawable CreateDrawable(string drawingName, params string[] selectedDrawingOptions)
        {
            Drawable drawable;
            // Parameter errors produce an error drawing instead of an exception.
            if (DesignParameterErrors)
            {
                ErrorReport ownReport = new ErrorReport();
                ownReport.AddError(new BasicError("Please select a new cutter"));
                drawable = new Drawable(ownReport, true);
            }
            else if (NominalCutter.DrawingName == drawingName)
            {
                try
                {
                    // Drawing failures are shown in the drawable, using the status text when the
                    // status already explains the cause.
                    drawable = new Drawable(NominalCutter.GetProfile(true, selectedDrawingOptions), true);
                }
                catch (Exception)
                {
                    string err = "Cannot draw cutter";
                    if (Status.HasErrors)
                    {
                        err = Status.ToString();
                    }
                    drawable = new Drawable(new BasicError(err), true);
                }
            }
            else
            {
                throw new InvalidOperationException("Drawing name not recognised.");
            }

            return drawable;
        }

        /// <summary>
        /// Yields a list of drawings supported by this object
        /// </summary>
        public List<string> AvailableDrawings
        {
            get
            {
                List<string> list = new List<string>();
                list.Add(NominalCutter.DrawingName);
                return list;
            }
        }
        
        /// <summary>
        /// Nominal cutter shape of the design.
        /// </summary>
        [ExpandableProperty("Nominal Cutter Shape")]
        [Browsable(false)]
        public CylindricalCutterShape NominalCutterShape
        {
            get
            {
                return NominalCutter;
            }
        }

        public virtual CylindricalCutterShape RealCutter
        {
            get
            {
                return GeneratedCutter;
            }
        }

        /// <summary>
        /// Determines if the design has tolerances.
        /// </summary>
        [MastaProperty("Has Tolerances?")]
        [Description("Selects whether the design has tolerances or is from measured values.")]
        public virtual bool HasTolerances
        {
            get { return m_HasTolerances; }
            set
            {
                if (m_HasTolerances != value)
                {
                    m_HasTolerances = value;
                    OnChanged();
                }
            }
        }

        /// <summary>
        /// Tolerance table.
        /// </summary>
        [MastaProperty("Tolerance Table")]
        [ReportingProperty]
        public ToleranceTable CalculatedToleranceTable
        {
            get
            {
                return GenerateToleranceTable();
            }
        }

        /// <summary>
        /// Detailed check status.
        /// </summary>
        [MastaProperty("Status")]
        [ReportingProperty]
        public MRE DesignStatus
        {
            get
            {
                if (Status.Okay)
                {
                    HTMLFormattedString normal = new HTMLFormattedString("OK", Color.Green, true);
                    return normal;
                }
                return Status.ConvertToHtmlReport();
            }
        }

        /// <summary>
        /// Generates the tolerance table
        /// </summary>
        /// <returns>a default (empty) tolerance table</returns>
        protected virtual ToleranceTable GenerateToleranceTable()
        {
             return new ToleranceTable();
        }

        /// <summary>
        /// Updates the status report with the problems of the cutter
        /// </summary>
        /// <param name="status">the report to be updated</param>
        protected override void updateStatus(StatusReport status)
        {
            base.updateStatus(status);
            status.Caption = "Cutter: " + Name;

            // With parameter errors the nominal cutter is not consulted. Its status is merged only
            // when it defines the real shape, that is, with no tolerances and no custom blade.
            if (DesignParameterErrors)
            {
                return;
            }
            if (!HasTolerances && !SpecifyCutterBlade)
            {
                status.MergeWith(NominalCutter.Status);
            }
        }
        #region Helpers

        /// <summary>
        /// <para>
        /// ISO 21771:2007 Figure 4
        /// </para>
        /// </summary>
        [Description("ISO 21771:2007 Figure 4")]
        [MastaProperty("Pitch on Reference Cylinder", "p", MeasurementType.Length)]
        public double PitchOnReferenceCylinder
        {
            get
            {
                return GearFormulas.Pitch(ModuleOrDiametralPitch);
            }
        }

        /// <summary>
        /// Normal base pitch of the cutter.
        /// </summary>
        [MastaProperty("Normal Base Pitch", "p<sub>bn</sub>", MeasurementType.Length)]
        public double NormalBasePitch
        {
            get
            {
                // Normal base pitch pbn = pi * m * cos(alpha n). For m = 2 and 20 degrees, about
                // 5.904.
                return MathHelper.Pi * ModuleOrDiametralPitch * Math.Cos(NormalPressureAngle);
            }
        }

        /// <summary>
        /// Normal pressure angle; setting it keeps the normal base pitch constant by adjusting the module.
        /// </summary>
        [Browsable(false)]
        [MastaProperty("Normal Pressure Angle (Constant Base Pitch)", "&alpha;<sub>Pn</sub>", MeasurementType.Angle)]
        public double NormalPressureAngleConstantBasePitch
        {
            get { return NormalPressureAngle; }
            set 
            {
                // The module is recomputed from the current base pitch before the angle changes,
                // since NormalBasePitch reads the old angle. Swapping these two lines would lose
                // the constant base pitch.
                ModuleOrDiametralPitch = GearFormulas.ModuleFromBasePitch(NormalBasePitch, value);
                NormalPressureAngle = value;
            }
        }

        /// <summary>
        /// Gets and sets number of points for reporting fillet shape
        /// </summary>
        [MastaProperty("Number of Points for Reporting Fillet Shape", PropertyRestrictions.Expandable)]
        public Overridable<int> NumberOfPointsForReportingFillet
        {
            get
            {
                // The default of 12 is refreshed on each read and applies only when the value is
                // not overridden.
                m_NumberOfPointsForReportingFillet.SetCalculatedValue(12, "Default");
                return m_NumberOfPointsForReportingFillet;
            }
            set
            {
                if (m_NumberOfPointsForReportingFillet != value)
                {
                    m_NumberOfPointsForReportingFillet = value;
                    OnChanged();
                }
            }
        }

        /// <summary>
        /// Draws the nominal cutter profile.
        /// </summary>
        [CWV]
        [MastaProperty("Nominal Cutter Drawing")]
        public Func<DrawingReport> DrawNominalCutter
        {
            get
            {
                return DrawSpecialCutterFeatures;
            }
        }

        /// <summary>
        /// Number of points for reporting main blade shape.
        /// </summary>
        [MastaProperty("Number of Points for Reporting Main Blade Shape", PropertyRestrictions.Expandable)]
        public Overridable<int> NumberOfPointsForReportingMainBlade
        {
            get
            {
                // The default of 5 is refreshed on each read and applies only when the value is
                // not overridden.
                this.m_NumberOfPointsForReportingMainBlade.SetCalculatedValue(5, "Default");
                return this.m_NumberOfPointsForReportingMainBlade;
            }
            set
            {
                if (this.m_NumberOfPointsForReportingMainBlade != value)
                {
                    this.m_NumberOfPointsForReportingMainBlade = value;
                    OnChanged();
                }
            }
        }

        /// <summary>
        /// Creates an initial custom blade from the nominal cutter
        /// </summary>
        private void CreateBladeIfMissing()
        {
            if (m_SpecifiedCutterProfile == null)
            {
                Point2D start = NominalCutter.TipPoint;
                ETE startLine = StartLine(start);
                m_SpecifiedCutterProfile = new CustomCutterCurve(null, startLine, CutterFlankSections.TopLand) { DrawingOrigin = DrawingOrigin, NormalPressureAngle = NormalPressureAngle };
                m_SpecifiedCutterProfile.SetStartOrientation(NominalCutter.TipPoint.Normal);

                CustomCutterCurve currentCurve = m_SpecifiedCutterProfile;
                CustomCutterSection currentSection = new CustomCutterSection(currentCurve, NominalCutter.GetSection(FlankSections.FilletProfile).FlattenedToBasicCurves.First(), CutterFlankSections.TipFillet);
                bool lastIsArc = false;
                CustomCutterCurve mainProfile = null;

                Point2D tipCircleStart = ((Curve2D)currentSection.Curve).Start;
                // The blade is built as a chain from tip fillet through transition, main profile
                // and chamfer, each curve linked to the previous section. Missing nominal sections
                // still get a curve with no geometry, so the chain always has the same section
                // order.
                foreach (FlankSections section in new[] { FlankSections.TransitionLine, FlankSections.MainProfile, FlankSections.ChamferProfile })
                {
                    Curve2D cutterFlankSection = NominalCutter.GetSection(section);

                    ETE curve = null;
                    if (cutterFlankSection != null)
                    {
                        curve = cutterFlankSection.FlattenedToBasicCurves.First();
                        // Tracks the start of the last nominal section present, so the closing
                        // bottom-land line starts from there when no tip circle exists.
                        tipCircleStart = curve.Start;
                    }

                    currentCurve = new CustomCutterCurve(currentSection, curve, (CutterFlankSections)section) { DrawingOrigin = DrawingOrigin, NormalPressureAngle = NormalPressureAngle };
                    // Only the first curve with a defined type is given the drawing orientation
                    // taken from the tip point normal.
                    if (!lastIsArc && currentCurve.Type != BasicCurveTypes.Undefined)
                    {
                        lastIsArc = true;
                        currentCurve.SetDrawingOrientation(start.Normal, false);
                    }

                    if (section == FlankSections.MainProfile)
                    {
                        mainProfile = currentCurve;
                    }

                    currentSection = new CustomCutterSection(currentCurve, null, (CutterFlankSections)section);
                }

                currentCurve = new CustomCutterCurve(currentSection, GetTipCircle(tipCircleStart), CutterFlankSections.BottomLand) { DrawingOrigin = DrawingOrigin, NormalPressureAngle = NormalPressureAngle };

                // The main profile is always present in the loop, so mainProfile is set here. It
                // is made an editable straight line.
                mainProfile.Type = BasicCurveTypes.Line;
                m_SpecifiedCutterProfile.NominalProfile = NominalCutter.CreateProfileCopy();
                // Each section reports its changes both to its own handler and to this design, so
                // edits to the blade trigger the design's change handling.
                foreach (ProfileSectionBase profileSection in m_SpecifiedCutterProfile.ChildSections)
                {
                    profileSection.Changed = SchemaHelper.Or(profileSection.Changed, this);
                }
            }
        }

        /// <summary>
        /// Creates the starting line of the <see cref="CustomBlade"/>.
        /// </summary>
        /// <param name="start">The start point of the cutter</param>
        /// <returns>A line from the start of the cutter to the first flank section, or null if none is needed</returns>
        protected virtual ETE StartLine(Point2D start)
        {
            Curve2D line = NominalCutter.GetSection(FlankSections.TransitionLine) ?? NominalCutter.GetSection(FlankSections.MainProfile);
            Point2D target = line.Curve.IntersectionWith(QTE.MN(NominalCutter.StartPoint, NominalCutter.TipPoint));
            // A start point vertically aligned with the tip point needs no joining line.
            if (MathHelper.NearEqual(NominalCutter.StartPoint.X, NominalCutter.TipPoint.X))
            {
                return null;
            }
            return QTE.MN(NominalCutter.StartPoint, target);
        }

        /// <summary>
        /// Creates the ending line of the <see cref="CustomBlade"/>.
        /// </summary>
        /// <returns>The <see cref="ETE"/> representing the ending line of <see cref="CustomBlade"/>, or null if none is needed</returns>
        protected ETE GetTipCircle(Point2D CutterRootEnd)
        {
            ETE bottomLand = NominalCutter.GetSection(FlankSections.TipCircle).FlattenedToBasicCurves.FirstOrDefault();
            // A nominal tip circle is used as-is. Otherwise a line joins the root end to the
            // nominal end point, unless they share the same X.
            if (bottomLand != null)
            {
                return bottomLand;
            }
            if (MathHelper.NearEqual(CutterRootEnd.X, NominalCutter.EndPoint.X))
            {
                return null;
            }
            return QTE.MN(CutterRootEnd, NominalCutter.EndPoint);
        }

        void ZSO.CallBack(object context)
        {
            RaisePropertyChanged();
        }

        /// <summary>
        /// Raises the property changed notification.
        /// </summary>
        protected void RaisePropertyChanged()
        {
            onPropertyChanged();
        }

        /// <summary>
        /// Called when a property value has changed. Used to fit the custom cutter
        /// to the nominal cutter.
        /// </summary>
        public override void OnChanged()
        {
            // Only a blade in use is refitted. m_SpecifiedCutterProfile is non-null here because
            // the SpecifyCutterBlade setter creates it before it can become true.
            if (SpecifyCutterBlade)
            {
                bool CutterChanged = false;
                // The nominal shape is refreshed first so the comparisons below measure against
                // the current cutter parameters.
                UpdateNominalCutterShape();

                // The custom blade must start where the nominal cutter starts. When the nominal
                // start has moved, the first curve is rebuilt from the new start and its old start
                // shifted by the same offset, and the next defined curve is rescaled to join it.
                if (!HZP.XT(this.m_SpecifiedCutterProfile.StartPoint, this.NominalCutter.StartPoint))
                {
                    CutterChanged = true;
                    Point2D profileRelativeOffset = Point2D.Difference(this.NominalCutter.StartPoint, this.m_SpecifiedCutterProfile.StartPoint);
                    this.m_SpecifiedCutterProfile.Curve = this.m_SpecifiedCutterProfile.CreateCurve(
                        this.NominalCutter.StartPoint,
                        Point2D.Offset(((Curve2D)this.m_SpecifiedCutterProfile.Curve).Start, profileRelativeOffset));
                    this.m_SpecifiedCutterProfile.FindNextSection<CustomCutterCurve>(BasicCurveTypes.Undefined).ScaleAndMove();
                }

                CustomCutterCurve lastChild = this.m_SpecifiedCutterProfile.ChildSections.OfType<CustomCutterCurve>().Last();
                // Likewise, the last custom curve must end at the nominal end point. Its end is
                // shifted by the same offset and the preceding defined curve is rescaled to keep
                // the blade continuous.
                if (!HZP.XT(lastChild.EndPoint, NominalCutter.EndPoint))
                {
                    CutterChanged = true;
                    Point2D customBladeRelativeOffset = Point2D.Difference(NominalCutter.EndPoint, lastChild.EndPoint);
                    lastChild.Curve = lastChild.CreateCurve(
                        Point2D.Offset(((Curve2D)lastChild.Curve).End, customBladeRelativeOffset),
                        this.NominalCutter.EndPoint);
                    lastChild.FindPreviousSection<CustomCutterCurve>(BasicCurveTypes.Undefined).ScaleAndMove();
                }

                if (!HZP.XT(this.m_SpecifiedCutterProfile.DrawingOrigin, DrawingOrigin))
                {
                    CutterChanged = true;
                    this.m_SpecifiedCutterProfile.ChildSections.OfType<CustomCutterCurve>().ToList().ForEach(SetDrawingOrigin);
                }

                if (!MathHelper.EssentiallyEqual(this.m_SpecifiedCutterProfile.NormalPressureAngle, NormalPressureAngle, 1e-09))
                {
                    CutterChanged = true;
                    this.m_SpecifiedCutterProfile.ChildSections.OfType<CustomCutterCurve>().ToList().ForEach(UpdateNormalPressureAngle);
                }

                // The nominal profile copy is refreshed only when something was adjusted, to avoid
                // rebuilding it on every change.
                if (CutterChanged)
                {
                    this.m_SpecifiedCutterProfile.NominalProfile = NominalCutter.CreateProfileCopy();
                }
            }

            base.OnChanged();
        }

        /// <summary>
        /// Determines if a custom blade shape is specified.
        /// </summary>
        [MastaProperty("Specify Custom Blade Shape?")]
        public bool SpecifyCutterBlade
        {
            get
            {
                // Tolerances take precedence: a toleranced design never uses a custom blade,
                // whatever the stored flag says.
                if (HasTolerances)
                {
                    return false;
                }
                return m_SpecifyCutterBlade;
            }
            set
            {
                if (m_SpecifyCutterBlade != value)
                {
                    // The blade is created before the flag changes so that OnChanged, which refits
                    // the blade when it is specified, always finds a profile. It is kept when the
                    // flag is cleared, so edits survive being switched off and on.
                    CreateBladeIfMissing();
                    m_SpecifyCutterBlade = value;
                    OnChanged();
                }
            }
        }

        /// <summary>
        /// Properties that are not valid for reporting in the current state.
        /// </summary>
        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                // Hides SpecifyCutterBlade when tolerances are set or for cutters other than ISO
                // hobs and racks. With a custom blade, it hides HasTolerances and
                // NormalPressureAngle. Without one, it hides CutterShapeDetails.
                return VUV.AT(
                    VUV.AT(
                        VUV.AT(
                            base.invalidReportableProperties,
                            HasTolerances || !(this is HobbingDesign_ISO) && !(this is RackCutterDesign),
                            () => SpecifyCutterBlade),
                        SpecifyCutterBlade,
                        () => HasTolerances,
                        () => NormalPressureAngle),
                    !SpecifyCutterBlade,
                    () => CutterShapeDetails);
            }
        }

        /// <summary>
        /// Reference point for drawing the custom blade.
        /// </summary>
        public virtual Point2D DrawingOrigin
        {
            get
            {
                return Point2D.Origin;
            }
        }

        /// <summary>
        /// Custom blade shape, or null if none is specified.
        /// </summary>
        [ExpandableProperty("Customised Cutting Edge Profile", Promotable = true)]
        public CustomCutterShape CustomBlade
        {
            get
            {
                // The blade shape is cached under a fixed key and is null whenever no custom blade
                // is specified.
                return Cache.GetOrAdd<CustomCutterShape>("OverridableCutterShape", CreateCustomBlade);
            }
        }

        /// <summary>
        /// Checks whether the cutter is compatible with the given gear.
        /// </summary>
        /// <param name="gear">the gear to be cut</param>
        /// <param name="isRoughCutter">whether the cutter is a rough cutter</param>
        /// <param name="gearName">name of the gear used in the report</param>
        /// <returns>a report on the compatibility</returns>
        public StatusReport CheckPresetup(ICutGear gear, bool isRoughCutter, string gearName)
        {
            StatusReport status = new StatusReport();
            if (DesignParameterErrors)
            {
                PXL.ET(status, PleaseSelectACutter);
                return status;
            }
            ValidateGearData(gear, isRoughCutter, gearName, status);
            return status;
        }

        private static readonly TranslatableString0Parameters PleaseSelectACutter = (TranslatableString0Parameters)"Please select a cutter.";
        [ParameterDescription("gear name", "accuracy required")]
        public static readonly TranslatableString2Parameters CompatibleErrorWords = (TranslatableString2Parameters)"Selected cutter of {0} is not compatible (Rough cutter normal base pitch does not match rough design. The accuracy required is {1}).";
        [ParameterDescription("gear name", "accuracy required")]
        public static readonly TranslatableString2Parameters NormalErrorWords = (TranslatableString2Parameters)"Selected cutter of {0} is not compatible (Normal base pitches are not compatible. The accuracy required is {1}).";
        /// <summary>
        /// Adds a report on the compatibility of the cutter for generating the gear.
        /// </summary>
        /// <param name="gear">the gear</param>
        /// <param name="isRoughCutter">whether the cutter is a rough cutter</param>
        /// <param name="gearName">name of the gear used in the report</param>
        /// <param name="status">report that the results are appended to</param>
        /// <returns>whether the cutter itself has no errors or warnings</returns>
        protected virtual bool ValidateGearData(ICutGear gear, bool isRoughCutter, string gearName, StatusReport status)
        {
            // Tolerance to take into account the fact that the base involutes will usually not be exactly the same.
            double tol = NormalBasePitchComparisonTolerance;
            // The check compares normal base pitches rather than module and pressure angle,
            // because any pair giving the same pbn meshes. With the default tolerance, a module 2
            // cutter accepts a difference of up to 0.002.
            if (Math.Abs(GearFormulas.NormalBasePitch(gear) - NormalBasePitch) > tol)
            {
                TranslatableString2Parameters error;
                if (isRoughCutter)
                {
                    error = CompatibleErrorWords;
                }
                else
                {
                    error = NormalErrorWords;
                }
                WXL patch = PXL.ET(status, error, gearName, MeasurementUnits.Length.ToDisplayString(tol, true));
                // The corrections are built lazily when requested, so they read the gear and
                // cutter values current at that time rather than at validation time.
                patch.Corrections = () =>
                {
                    List<PropertyCorrection> corrections = new List<PropertyCorrection>();
                    // Corrections are offered only for rough cutters, and only while the cutter
                    // design itself is free of errors, so a broken cutter is never used to derive
                    // new gear or cutter values.
                    if (isRoughCutter && !DesignParameterErrors && !Status.HasErrors)
                    {
                        double cutterBasePitch = NormalBasePitch;
                        // The gear pressure angle that makes its normal base pitch equal the
                        // cutter's, from pbn = pi * m * cos(alpha). When the ratio exceeds one,
                        // Acos returns NaN and no angle correction is offered.
                        double gearPressureAngle = Math.Acos(cutterBasePitch / MathHelper.Pi / gear.ModuleOrDiametralPitch);
                        if (!double.IsNaN(gearPressureAngle))
                        {
                            corrections.Add((PropertyCorrection)CorrectionFactory.Create<ICutGear, double, double>(gear, x => x.NormalPressureAngle, gearPressureAngle));
                        }
                        double gearBasePitch = gear.ModuleOrDiametralPitch * Math.PI * Math.Cos(gear.NormalPressureAngle);
                        // The cutter module that makes the cutter's normal base pitch equal the
                        // gear's at the cutter's own pressure angle. For example, a gear with
                        // module 2 at 20 degrees has pbn of about 5.904, so a cutter at 25 degrees
                        // needs a module of about 2.074.
                        double cutterModule = gearBasePitch / MathHelper.Pi / Math.Cos(NormalPressureAngle);
                        if (!double.IsNaN(cutterModule))
                        {
                            corrections.Add((PropertyCorrection)CorrectionFactory.Create<CylindricalRealCutterWizard, double, double>(this, x => x.ModuleOrDiametralPitch, cutterModule));
                        }
                    }
                    return corrections.AsReadOnly();
                };
            }
            // Errors and warnings of the cutter itself are attached beneath the compatibility
            // report, and the return value is false whenever there are any, even when the base
            // pitches match.
            if (Status.HasErrors || Status.HasWarnings)
            {
                foreach (WXL narrowerError in Status.Errors.Concat(Status.Warnings))
                {
                    status.AddNarrower(narrowerError);
                }
                return false;
            }
            return true;
        }
        #region Tolerance Analysis
        /// <summary>
        /// The default comparison tolerance, proportional to the module.
        /// </summary>
        /// <returns>A tolerance</returns>
        private double DefaultComparisonTolerance()
        {
            // For example, a module of 3 gives a default tolerance of 0.003.
            return ModuleOrDiametralPitch * DefaultComparisonToleranceFactor;
        }

        #endregion

        /// <summary>
        /// True if the tool is a hob.
        /// </summary>
        [MastaProperty("Is Hob?")]
        public bool IsHob
        {
            get { return this is HobbingDesign_ISO; }
        }

        /// <summary>
        /// True if the tool is a shaper.
        /// </summary>
        [MastaProperty("Is Shaper?")]
        public bool IsShaper
        {
            get { return this is ShapingDesign_ISO; }
        }

        /// <summary>
        /// This is the difference permitted in normal base pitch between cutter and gear. Values greater than this are considered to be an error. If you increase this number, care should be taken when interpreting results.
        /// </summary>
        [Description("This is the difference permitted in normal base pitch between cutter and gear. Values greater than this are considered to be an error. If you increase this number, care should be taken when interpreting results.")]
        [MastaProperty("Cutter and Gear Normal Base Pitch Comparison Tolerance", MeasurementType.Length)]
        public Overridable<double> NormalBasePitchComparisonTolerance
        {
            get
            {
                // The default follows the current module on every read, unless it has been
                // overridden.
                this.m_NormalBasePitchMatchingTolerance.SetCalculatedValue(DefaultComparisonTolerance());
                return this.m_NormalBasePitchMatchingTolerance;
            }
            set
            {
                this.m_NormalBasePitchMatchingTolerance = value;
                OnChanged();
            }
        }

        /// <summary>
        /// Draws the nominal cutter shape with its special features.
        /// </summary>
        /// <returns></returns>
        private DrawingReport DrawSpecialCutterFeatures()
        {
            return NominalCutter.DrawSpecialShapes(new[] { "Measurements", "Construction Lines", "Reference Marks", "Control Points" });
        }

        /// <summary>
        /// Sets the drawing origin of a custom cutter curve.
        /// </summary>
        /// <param name="CustomCutterSection">the curve to be updated</param>
        private void SetDrawingOrigin(CustomCutterCurve CustomCutterSection)
        {
            CustomCutterSection.DrawingOrigin = DrawingOrigin;
        }

        /// <summary>
        /// Sets the normal pressure angle of a custom cutter curve.
        /// </summary>
        /// <param name="CustomCutterSection">the curve to be updated</param>
        private void UpdateNormalPressureAngle(CustomCutterCurve CustomCutterSection)
        {
            CustomCutterSection.NormalPressureAngle = NormalPressureAngle;
        }

        /// <summary>
        /// Creates the custom blade shape.
        /// </summary>
        /// <returns>the custom blade, or null if none is specified</returns>
        private CustomCutterShape CreateCustomBlade()
        {
            if (SpecifyCutterBlade)
            {
                return new CustomCutterShape(m_SpecifiedCutterProfile);
            }
            return null;
        }
        #endregion

        #region Private Fields and Properties

        private const string NormalPitchTablesCategory = "Comparision";

        /// <summary>
        /// Permitted difference in normal base pitch between cutter and gear.
        /// </summary>
        [StoredField("CutterAndGearNormalBasePitchComparisionTolerance")]
        private Overridable<double> m_NormalBasePitchMatchingTolerance;
        #endregion
    }
}

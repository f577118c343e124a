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
    public abstract class IYD : XYD, XYM, CYM, ZSO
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
        private QYD m_SpecifiedCutterProfile;

        // The preferred normal modules of ISO 54 (series I and II), in metres.
        public static readonly double[] BFU =
        {
            0.001, 0.001125, 0.00125, 0.001375, 0.0015, 0.00175, 0.002, 0.00225, 0.0025, 0.00275, 0.003, 0.0035,
            0.004, 0.0045, 0.005, 0.0055, 0.006, 0.007, 0.008, 0.009, 0.01, 0.011, 0.012, 0.014, 0.016, 0.018,
            0.02, 0.022, 0.025, 0.028, 0.032, 0.036, 0.04, 0.045, 0.05,
        };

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
        public abstract IUN[] TNV { get; }

        /// <summary>
        /// Recalculates the cutter.
        /// </summary>
        public abstract void GNV();

        /// <summary>
        /// Nominal cutter shape.
        /// </summary>
        public abstract XBD FPV { get; }

        /// <summary>
        /// Alternative cutter shape.
        /// </summary>
        public abstract XBD MNV { get; }

        /// <summary>
        /// Generated cutter shape.
        /// </summary>
        public abstract XBD UNV { get; }

        /// <summary>
        /// Sets up the cutter for the given gear.
        /// </summary>
        public abstract void ENV(KGM gear, EZD configuration, XWD simulation, SBD options, FWD report = null);
        #endregion

        /// <summary>
        /// Reference point for drawing the custom blade: the flank at the reference line, half the
        /// gap from the gap's middle, which for a tooth of half the pitch is a quarter of the pitch.
        /// </summary>
        public virtual UZP APV => new UZP(Math.PI * UBO / 4, 0);

        /// <summary>
        /// The tip transition curve of the cutter at a point; a cutter whose tip has no
        /// transition curve gives null.
        /// </summary>
        protected virtual LZM CNV(UZP point) => null;

        /// <summary>
        /// The module or pressure angle cannot give a cutter (the databases' 'None' has neither).
        /// </summary>
        protected bool DesignParameterErrors => !(UBO > 0) || !(JBO > 0 && JBO < Math.PI / 2);

        #region Constructor
        /// <summary>
        /// This constructor should be called by NamedDatabase.Create only.
        /// </summary>
        [Obsolete("This constructor should be called by NamedDatabase.Create only.")]
        protected IYD()
        {
            this.m_NumberOfPointsForReportingFillet = new Overridable<int> { Overridden = false };
            this.m_NumberOfPointsForReportingMainBlade = new Overridable<int> { Overridden = false };
            this.m_NormalBasePitchMatchingTolerance = new Overridable<double> { Overridden = false };
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IYD"/> class.
        /// </summary>
        /// <param name="cylindricalGearDesign"></param>
        protected IYD(IYD cylindricalGearDesign)
            : base(cylindricalGearDesign)
        {
            m_HasTolerances = cylindricalGearDesign.m_HasTolerances;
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
            // origin and pressure angle first, because LFJT depends on them, then the
            // nominal profile and change notifications.
            if (m_SpecifiedCutterProfile != null)
            {
                foreach (var ccp in m_SpecifiedCutterProfile.ACJT.OfType<QYD>())
                {
                    ccp.YFJT = APV;
                    ccp.BFJT = JBO;
                }
                m_SpecifiedCutterProfile.ACJT.OfType<QYD>().ToList().ForEach(sz => sz.LFJT());
                m_SpecifiedCutterProfile.ACJT.OfType<RYD>().ToList().ForEach(sz => sz.LFJT());
                m_SpecifiedCutterProfile.ZKJT = FPV.ZLJT();
                foreach (var ltx in m_SpecifiedCutterProfile.ACJT.OfType<TYD>())
                {
                    ltx.Changed += OnBladeChanged;
                }
            }
        }
        #endregion

        protected override void YGO(XmlElement element)
        {
            Trace.Assert(FPV != null, "Nominal cutter could not be created.");

            base.YGO(element);
        }

        /// <summary>
        /// Yields a list of options that are allowed for a certain drawing. Empty if the drawing is not supported.
        /// </summary>
        /// <param name="drawing">The name of the drawing to be drawn</param>
        /// <returns>List of options</returns>
        public List<LYM> OptionsForDrawing(string drawing)
        {
            // With parameter errors, no options are offered, so callers never touch a nominal
            // cutter that may be invalid.
            if (!DesignParameterErrors && FPV.DrawingName == drawing)
                return FPV.BLJT;
            return new List<LYM>();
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
                HAL ownReport = new HAL();
                PXL.ET(ownReport, (TranslatableString0Parameters)"Please select a new cutter");
                drawable = new Drawable(ownReport, true);
            }
            else if (FPV.DrawingName == drawingName)
            {
                try
                {
                    // Drawing failures are shown in the drawable, using the status text when the
                    // status already explains the cause.
                    drawable = new Drawable(FPV.PLJT(true, selectedDrawingOptions), true);
                }
                catch (Exception)
                {
                    string err = "Cannot draw cutter";
                    if (Status.HasErrors)
                    {
                        err = Status.ToString();
                    }
                    HAL errorReport = new HAL();
                    PXL.ET(errorReport, (TranslatableString0Parameters)err);
                    drawable = new Drawable(errorReport, true);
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
                list.Add(FPV.DrawingName);
                return list;
            }
        }
        
        /// <summary>
        /// Nominal cutter shape of the design.
        /// </summary>
        [ExpandableProperty("Nominal Cutter Shape")]
        [Browsable(false)]
        public XBD NominalCutterShape
        {
            get
            {
                return FPV;
            }
        }

        public virtual XBD RNV
        {
            get
            {
                return UNV;
            }
        }

        /// <summary>
        /// Determines if the design has tolerances.
        /// </summary>
        [MastaProperty("Has Tolerances?")]
        [Description("Selects whether the design has tolerances or is from measured values.")]
        public virtual bool QNV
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
        public PRE CalculatedToleranceTable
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
        [FVV]
        public MRE DesignStatus
        {
            get
            {
                if (Status.Okay)
                {
                    JRE normal = new JRE("OK", Color.Green, true);
                    return normal;
                }
                return Status.QRB(Status.ETQ);
            }
        }

        /// <summary>
        /// Generates the tolerance table
        /// </summary>
        /// <returns>a default (empty) tolerance table</returns>
        protected virtual PRE GenerateToleranceTable()
        {
             return new PRE();
        }

        /// <summary>
        /// Updates the status report with the problems of the cutter
        /// </summary>
        /// <param name="status">the report to be updated</param>
        protected override void updateStatus(HAL status)
        {
            base.updateStatus(status);
            status.ETQ = "Cutter: " + Name;

            // With parameter errors the nominal cutter is not consulted. Its status is merged only
            // when it defines the real shape, that is, with no tolerances and no custom blade.
            if (DesignParameterErrors)
            {
                return;
            }
            if (!QNV && !KAJT)
            {
                status.FZRG(FPV.Status);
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
                return GearFormulas.Pitch(UBO);
            }
        }

        /// <summary>
        /// Normal base pitch of the cutter.
        /// </summary>
        [MastaProperty("Normal Base Pitch", "p<sub>bn</sub>", MeasurementType.Length)]
        public double GAJT
        {
            get
            {
                // Normal base pitch pbn = pi * m * cos(alpha n). For m = 2 and 20 degrees, about
                // 5.904.
                return MathHelper.Pi * UBO * Math.Cos(JBO);
            }
        }

        /// <summary>
        /// Normal pressure angle; setting it keeps the normal base pitch constant by adjusting the module.
        /// </summary>
        [Browsable(false)]
        [MastaProperty("Normal Pressure Angle (Constant Base Pitch)", "&alpha;<sub>Pn</sub>", MeasurementType.Angle)]
        public double NormalPressureAngleConstantBasePitch
        {
            get { return JBO; }
            set 
            {
                // The module is recomputed from the current base pitch before the angle changes,
                // since GAJT reads the old angle. Swapping these two lines would lose
                // the constant base pitch.
                UBO = GearFormulas.ModuleFromBasePitch(GAJT, value);
                JBO = value;
            }
        }

        /// <summary>
        /// Gets and sets number of points for reporting fillet shape
        /// </summary>
        [MastaProperty("Number of Points for Reporting Fillet Shape", PropertyRestrictions.Expandable)]
        public Overridable<int> UAJT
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
        public Func<VYM> DrawNominalCutter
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
        public Overridable<int> EAJT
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
                UZP start = FPV.GOV;
                LZM startLine = StartLine(start);
                m_SpecifiedCutterProfile = new QYD(null, startLine, CutterFlankSections.TopLand) { YFJT = APV, BFJT = JBO };

                QYD currentCurve = m_SpecifiedCutterProfile;
                RYD currentSection = new RYD(currentCurve, FirstBasicCurve(FPV.LLJT(FlankSections.FilletProfile)), CutterFlankSections.TipFillet);
                QYD mainProfile = null;

                UZP tipCircleStart = currentSection.FCV.ER;
                // The blade is built as a chain from tip fillet through transition, main profile
                // and chamfer, each curve linked to the previous section. Missing nominal sections
                // still get a curve with no geometry, so the chain always has the same section
                // order.
                foreach (FlankSections section in new[] { FlankSections.TransitionLine, FlankSections.MainProfile, FlankSections.ChamferProfile })
                {
                    GSM cutterFlankSection = FPV.LLJT(section);

                    LZM curve = null;
                    if (cutterFlankSection != null)
                    {
                        curve = FirstBasicCurve(cutterFlankSection);
                        // Tracks the start of the last nominal section present, so the closing
                        // bottom-land line starts from there when no tip circle exists.
                        tipCircleStart = curve.ER;
                    }

                    currentCurve = new QYD(currentSection, curve, (CutterFlankSections)section) { YFJT = APV, BFJT = JBO };

                    if (section == FlankSections.MainProfile)
                    {
                        mainProfile = currentCurve;
                    }

                    currentSection = new RYD(currentCurve, null, (CutterFlankSections)section);
                }

                currentCurve = new QYD(currentSection, GetTipCircle(tipCircleStart), CutterFlankSections.BottomLand) { YFJT = APV, BFJT = JBO };

                // The main profile is always present in the loop, so mainProfile is set here. It
                // is made an editable straight line.
                mainProfile.OCJT = BasicCurveTypes.Line;
                m_SpecifiedCutterProfile.ZKJT = FPV.ZLJT();
                // Each section reports its changes both to its own handler and to this design, so
                // edits to the blade trigger the design's change handling.
                foreach (LWD profileSection in m_SpecifiedCutterProfile.ACJT)
                {
                    profileSection.Changed += OnBladeChanged;
                }
            }
        }

        // The first basic curve of a section of the nominal cutter.
        private static LZM FirstBasicCurve(GSM section) => section.UU.First() as LZM;

        /// <summary>
        /// Creates the starting line of the <see cref="CAJT"/>.
        /// </summary>
        /// <param name="start">The start point of the cutter</param>
        /// <returns>A line from the start of the cutter to the first flank section, or null if none is needed</returns>
        protected virtual LZM StartLine(UZP start)
        {
            GSM line = FPV.LLJT(FlankSections.TransitionLine) ?? FPV.LLJT(FlankSections.MainProfile);
            LZM flank = FirstBasicCurve(line);
            UZP target = new EBM(flank.ER, flank.JR).KJ(new EBM(FPV.HOV, FPV.GOV));
            // A start point vertically aligned with the tip point needs no joining line.
            if (XBP.NG(FPV.HOV.QOA - FPV.GOV.QOA, 1e-09))
            {
                return null;
            }
            return QTE.MN(FPV.HOV, target);
        }

        /// <summary>
        /// Creates the ending line of the <see cref="CAJT"/>.
        /// </summary>
        /// <returns>The <see cref="LZM"/> representing the ending line of <see cref="CAJT"/>, or null if none is needed</returns>
        protected LZM GetTipCircle(UZP CutterRootEnd)
        {
            GSM tipCircle = FPV.LLJT(FlankSections.TipCircle);
            LZM bottomLand = tipCircle == null ? null : FirstBasicCurve(tipCircle);
            // A nominal tip circle is used as-is. Otherwise a line joins the root end to the
            // nominal end point, unless they share the same X.
            if (bottomLand != null)
            {
                return bottomLand;
            }
            if (XBP.NG(CutterRootEnd.QOA - FPV.TOV.QOA, 1e-09))
            {
                return null;
            }
            return QTE.MN(CutterRootEnd, FPV.TOV);
        }

        private void OnBladeChanged(object sender, EventArgs e) => ((ZSO)this).CallBack(sender);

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
            // the KAJT setter creates it before it can become true.
            if (KAJT && m_SpecifiedCutterProfile != null)
            {
                bool CutterChanged = false;
                // The nominal shape is refreshed first so the comparisons below measure against
                // the current cutter parameters.
                UpdateNominalCutterShape();

                // The custom blade must start where the nominal cutter starts. When the nominal
                // start has moved, the first curve is rebuilt from the new start and its old start
                // shifted by the same offset, and the next defined curve is rescaled to join it.
                if (!HZP.XT(this.m_SpecifiedCutterProfile.MXJT, this.FPV.HOV))
                {
                    CutterChanged = true;
                    UZP profileRelativeOffset = UZP.HVIT(this.FPV.HOV, this.m_SpecifiedCutterProfile.MXJT);
                    this.m_SpecifiedCutterProfile.FCV = this.m_SpecifiedCutterProfile.WFJT(
                        this.FPV.HOV,
                        UZP.FUCT(this.m_SpecifiedCutterProfile.FCV.JR, profileRelativeOffset));
                    this.m_SpecifiedCutterProfile.HFJT<QYD>(BasicCurveTypes.Undefined).LFJT();
                }

                QYD lastChild = this.m_SpecifiedCutterProfile.ACJT.OfType<QYD>().Last();
                // Likewise, the last custom curve must end at the nominal end point. Its end is
                // shifted by the same offset and the preceding defined curve is rescaled to keep
                // the blade continuous.
                if (!HZP.XT(lastChild.EXJT, FPV.TOV))
                {
                    CutterChanged = true;
                    UZP customBladeRelativeOffset = UZP.HVIT(FPV.TOV, lastChild.EXJT);
                    lastChild.FCV = lastChild.WFJT(
                        UZP.FUCT(lastChild.FCV.ER, customBladeRelativeOffset),
                        this.FPV.TOV);
                    lastChild.SCJT<QYD>(BasicCurveTypes.Undefined).LFJT();
                }

                if (!HZP.XT(this.m_SpecifiedCutterProfile.YFJT, APV))
                {
                    CutterChanged = true;
                    this.m_SpecifiedCutterProfile.ACJT.OfType<QYD>().ToList().ForEach(SetDrawingOrigin);
                }

                if (!XBP.BG(this.m_SpecifiedCutterProfile.BFJT, JBO, 1e-09))
                {
                    CutterChanged = true;
                    this.m_SpecifiedCutterProfile.ACJT.OfType<QYD>().ToList().ForEach(UpdateNormalPressureAngle);
                }

                // The nominal profile copy is refreshed only when something was adjusted, to avoid
                // rebuilding it on every change.
                if (CutterChanged)
                {
                    this.m_SpecifiedCutterProfile.ZKJT = FPV.ZLJT();
                }
            }

            base.OnChanged();
        }

        /// <summary>
        /// Determines if a custom blade shape is specified.
        /// </summary>
        [MastaProperty("Specify Custom Blade Shape?")]
        public bool KAJT
        {
            get
            {
                // Tolerances take precedence: a toleranced design never uses a custom blade,
                // whatever the stored flag says.
                if (QNV)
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
                // Hides KAJT when tolerances are set or for cutters other than hobs and racks.
                // With a custom blade, it hides QNV and JBO.
                return VUV.AT(
                    VUV.AT(
                        base.invalidReportableProperties,
                        QNV || !(this is NWD),
                        () => KAJT),
                    KAJT,
                    () => QNV,
                    () => JBO);
            }
        }

        /// <summary>
        /// Custom blade shape, or null if none is specified.
        /// </summary>
        [ExpandableProperty("Customised Cutting Edge Profile", Promotable = true)]
        public IWD CAJT
        {
            get
            {
                // The blade shape is cached under a fixed key and is null whenever no custom blade
                // is specified.
                return Cache.GetOrAdd<IWD>("OverridableCutterShape", CreateCustomBlade);
            }
        }

        /// <summary>
        /// Checks whether the cutter is compatible with the given gear.
        /// </summary>
        /// <param name="gear">the gear to be cut</param>
        /// <param name="isRoughCutter">whether the cutter is a rough cutter</param>
        /// <param name="gearName">name of the gear used in the report</param>
        /// <returns>a report on the compatibility</returns>
        public HAL FAJT(FZD gear, bool isRoughCutter, string gearName)
        {
            HAL status = new HAL();
            if (DesignParameterErrors)
            {
                PXL.ET(status, PleaseSelectACutter);
                return status;
            }
            FNV(gear, isRoughCutter, gearName, status);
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
        protected virtual bool FNV(FZD gear, bool isRoughCutter, string gearName, HAL status)
        {
            // Tolerance to take into account the fact that the base involutes will usually not be exactly the same.
            double tol = NormalBasePitchComparisonTolerance;
            // The check compares normal base pitches rather than module and pressure angle,
            // because any pair giving the same pbn meshes. With the default tolerance, a module 2
            // cutter accepts a difference of up to 0.002.
            if (Math.Abs(CGM.BT(gear) - GAJT) > tol)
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
                patch.Fixes = () =>
                {
                    List<SPV> corrections = new List<SPV>();
                    // Corrections are offered only for rough cutters, and only while the cutter
                    // design itself is free of errors, so a broken cutter is never used to derive
                    // new gear or cutter values.
                    if (isRoughCutter && !DesignParameterErrors && !Status.HasErrors)
                    {
                        double cutterBasePitch = GAJT;
                        // The gear pressure angle that makes its normal base pitch equal the
                        // cutter's, from pbn = pi * m * cos(alpha). When the ratio exceeds one,
                        // Acos returns NaN and no angle correction is offered.
                        double gearPressureAngle = Math.Acos(cutterBasePitch / MathHelper.Pi / gear.UBO);
                        if (!double.IsNaN(gearPressureAngle))
                        {
                            corrections.Add(PropertyFixes.Create<FZD, double, double>(gear, x => x.JBO, gearPressureAngle));
                        }
                        double gearBasePitch = gear.UBO * Math.PI * Math.Cos(gear.JBO);
                        // The cutter module that makes the cutter's normal base pitch equal the
                        // gear's at the cutter's own pressure angle. For example, a gear with
                        // module 2 at 20 degrees has pbn of about 5.904, so a cutter at 25 degrees
                        // needs a module of about 2.074.
                        double cutterModule = gearBasePitch / MathHelper.Pi / Math.Cos(JBO);
                        if (!double.IsNaN(cutterModule))
                        {
                            corrections.Add(PropertyFixes.Create<IYD, double, double>(this, x => x.UBO, cutterModule));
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
            return UBO * DefaultComparisonToleranceFactor;
        }

        #endregion

        /// <summary>
        /// True if the tool is a hob.
        /// </summary>
        [MastaProperty("Is Hob?")]
        public bool IsHob
        {
            get { return this is VYD; }
        }

        /// <summary>
        /// True if the tool is a shaper.
        /// </summary>
        [MastaProperty("Is Shaper?")]
        public bool IsShaper
        {
            get { return this is YYD; }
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
        private VYM DrawSpecialCutterFeatures()
        {
            return FPV.EOV(new[] { "Measurements", "Construction Lines", "Reference Marks", "Control Points" });
        }

        /// <summary>
        /// The nominal cutter shape is worked out again from the current cutter parameters.
        /// </summary>
        private void UpdateNominalCutterShape()
        {
            FPV.CTV();
        }

        /// <summary>
        /// Sets the drawing origin of a custom cutter curve.
        /// </summary>
        /// <param name="CustomCutterSection">the curve to be updated</param>
        private void SetDrawingOrigin(QYD CustomCutterSection)
        {
            CustomCutterSection.YFJT = APV;
        }

        /// <summary>
        /// Sets the normal pressure angle of a custom cutter curve.
        /// </summary>
        /// <param name="CustomCutterSection">the curve to be updated</param>
        private void UpdateNormalPressureAngle(QYD CustomCutterSection)
        {
            CustomCutterSection.BFJT = JBO;
        }

        /// <summary>
        /// Creates the custom blade shape.
        /// </summary>
        /// <returns>the custom blade, or null if none is specified</returns>
        private IWD CreateCustomBlade()
        {
            if (KAJT)
            {
                return new IWD(m_SpecifiedCutterProfile);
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

/*
 * Holds the manufacturing setup of one cylindrical gear design (DZU) within a set configuration
 * (KKD): the roughing and finishing methods, the rough and finish cutters taken from a database
 * per method, the finish stock and rough tooth thickness, the gear blank, the process controls and
 * the flank optimisations. Either constructor or WHV builds this state, and YGO writes it back to
 * XML. Derived values such as the finish stock, the rough and finished gear specifications, the
 * most detailed cutter simulation and the mating tip paths live in Cache; CTV clears that cache
 * and drops the lazily built cutter simulations. Setters that change a method, a cutter or the
 * clearance factor call LTV, and the cutters' Changed events are routed to the same call. EQET
 * derives a gear the new cutter can reach, CQET checks it, and JQET builds the cutter, stores it
 * and selects it. The nested HKD stores the finish stock state so that undoing or redoing a change
 * of finishing method restores it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Linq.Expressions;
using System.Xml;
using CALLEMEX.Gears;
using CALLEMEX.Gears.GearDesigns.Cylindrical;
using CALLEMEX.Gears.GearDesigns.Cylindrical.ThicknessStockAndBacklash;
using CALLEMEX.Gears.Manufacturing.Cylindrical;
using CALLEMEX.Gears.Rating.Cylindrical;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.Translation;
using CALLEMEX.UtilityGUI.Databases;

namespace CALLEMEX
{
    /// <summary>
    /// Implements IDatabaseItemDependant through FullName, QTV and ReplaceItem. QTV lists the seven
    /// typed cutter views as dependencies, and ReplaceItem swaps a database item into whichever
    /// view currently returns it.
    /// </summary>
    [Description("Cylindrical Gear Manufacturing Config")]
    public sealed class JKD : TKG, IDatabaseItemDependant, ZSO, RNV
    {
        #region Variables

        /// <summary>
        /// The stored rough cutter. DJET returns it only while its type matches the cutter type of
        /// the current roughing method's database, and otherwise returns that database's default
        /// (HAV).
        /// </summary>
        private IYD phURoughCutter;
        /// <summary>
        /// The left and right flank optimisations, set by initOptimisationRequirements or read from
        /// XML. CTV and YGO use both without a null check, so they must exist before either runs.
        /// </summary>
        private NRD phULeftFlankOptimisation;
        private NRD phURightFlankOptimisation;
        /// <summary>
        /// The stored finish cutter. QJET applies the same type check as for the rough cutter, and
        /// returns null while LYHT is None.
        /// </summary>
        private IYD phUFinishCutter;
        /// <summary>
        /// The three process simulations are always built together. ProcessSimulations tests only
        /// the rough shaping one for null and assumes that the other two exist alongside it.
        /// </summary>
        private HCD phURoughShapingProcessSimulation;
        private HCD phUFinishShapingProcessSimulation;
        private LKD phUFormWheelGrindingProcessSimulation;

        /// <summary>
        /// The raw roughing method, exposed through PEET. Changing it leaves phURoughCutter in
        /// place, and DJET's type check switches to the new method's default cutter.
        /// </summary>
        [BJV("RoughingMethod")]
        private CylindricalMftRoughingMethods phURoughingMethod;
        /// <summary>
        /// The raw finishing method as last set. LYHT reports None whenever the finish stock type
        /// is None, and it replaces a stored None with the first available method while stock
        /// exists, so code should read LYHT rather than this field.
        /// </summary>
        [BJV("FinishingMethod")]
        private CylindricalMftFinishingMethods phUFinishingMethod;
        /// <summary>
        /// Built on first read by WJET and ZJET from the cutter and specification current at that
        /// moment. CTV resets both to null, so they reflect a new method or cutter only after CTV.
        /// </summary>
        private NSD phURoughCutterSimulation;
        private NSD phUFinishCutterSimulation;

        /// <summary>
        /// The pressure angle that YQET gives to each rough gear specification it builds. It is -1
        /// until the first constructor copies design.JBO, and the specification's AU event writes
        /// edits back into it.
        /// </summary>
        [BJV("RoughGearNormalPressureAngle")]
        private double phUDesignedPressureAngle = -1;

        /// <summary>
        /// Backing field for finishStockSpecification. That property's setter hooks the change
        /// handler which forwards to ZSO.CallBack.
        /// </summary>
        private PZU _finishStockSpecification;
        /// <summary>
        /// Exposed as IQET. ERET adds this factor times the design's UBO to half the rough root
        /// diameter.
        /// </summary>
        [BJV("MinimumFinishCutterGearRootClearanceFactor")]
        private double phUMinimumFinishCutterGearRootClearanceFactor = 0.25;

        /// <summary>
        /// Set only through the private JRET setter, which hands ownership to SSO.P together with
        /// this config.
        /// </summary>
        private MQD phUGearBlank;

        /// <summary>
        /// JQET passes CRET to the cutter design when the cutter is rough and FRET when it is
        /// finish. Both constructors make sure that neither is null.
        /// </summary>
        private SBD _roughProcessControlsSettings;

        private SBD _finishProcessControlsSettings;

        /// <summary>
        /// Created lazily by IAV and dropped by Dispose.
        /// </summary>
        private ShavingDynamicsConfiguration _shaverCalculations;

        /// <summary>
        /// WQET sets the calculated value of this field to 12 on every read. An override is kept as
        /// set.
        /// </summary>
        [BJV("NumberOfPointsForReportingMainProfileFinishStock")]
        private Overridable<int> phUNumberOfPointsForReportingMainProfileFinishStock = new Overridable<int> { Overridden = false };

        /// <summary>
        /// The last specification that YQET built. It is kept so that its AU handler can be
        /// detached before a rebuild, leaving only the current specification subscribed.
        /// </summary>
        private FZD _roughGearSpecification;
        /// <summary>
        /// The rough tooth thickness requirements of this config. The finish stock is built from
        /// them, so they have to be set before the finish stock is created.
        /// </summary>
        private FHM _roughToothThicknessRequirements;
        #endregion

        #region Constructors
        /// <summary>
        /// Builds a new config from the design alone. The methods come first, the finish stock next
        /// and the cutters after that, because applying the finish stock reads phUFinishingMethod.
        /// </summary>
        public JKD(DZU design, KKD setConfig)
            : base(design, setConfig)
        {
            // A zero mean finish stock on the design starts the finishing method at None.
            // Otherwise the first available finishing method is used.
            bool hasFinishStock = !MathFunctions.AreEqual(0d, OverridableBase<double>.GetValue(Design.LJET.WTXT.MeanAverage));
            // The first roughing method this gear allows. For an internal gear, that excludes
            // Hobbing.
            phURoughingMethod = AvailableRoughingMethods(Design).First();
            phUFinishingMethod = hasFinishStock
                ? AvailableFinishingMethods(Design).First()
                : CylindricalMftFinishingMethods.None;

            // Brings the design's rough thickness and finish stock into this config. With the
            // finishing method None, the stock type is forced to None, which then keeps LYHT at
            // None.
            initialiseFinishStockSpecification();
            // The default cutter of the database that matches the roughing method.
            SetRoughCutter(RoughCutterDatabase.HAV);
            // FinishCutterDatabase throws for None, so the finish cutter is set only when a
            // finishing method was chosen.
            if (phUFinishingMethod != CylindricalMftFinishingMethods.None)
                SetFinishCutter(FinishCutterDatabase.HAV);

            JRET = new MQD(this);
            // Seeds the rough gear specification's pressure angle from the design. YQET applies it
            // on every rebuild.
            phUDesignedPressureAngle = design.JBO;

            // The program's manufacturing settings (LDM) hold no process controls, so a new
            // configuration starts from the default controls.
            CRET = new SBD();
            FRET = new SBD();

            initProcessSimulations();
            initOptimisationRequirements();
        }

        /// <summary>
        /// Sets up only the base here. WHV then fills in this config's parts from the element and
        /// falls back to defaults where a child element is missing.
        /// </summary>
        public JKD(XmlElement element, DZU design, KKD setConfig)
            : base(design, setConfig)
        {
            WHV(element);
        }

        public DZU BNL => Design;

        // The conventional and plunge shaving dynamics of the gear, as the shaving views name them.
        public ShavingDynamicsConfiguration AdditionalData => IAV;

        public DBD ShaverDatabase => DBD.Instance;

        public CylindricalMftFinishingMethods FinishingMethod => LYHT;

        public GBD Shaver => PJET;

        public JQM IKL => (JQM)QTGT.MFW.IKL.PCW(BNL, -1);

        // The worm grinding and hobbing process simulations, beside the shaping and form wheel ones.
        public WXD DRET => Cache.LT("WormGrindingProcessSimulation", () => new WXD(this));

        public ZPD ZRET => Cache.LT("HobbingProcessSimulation", () => new ZPD(this));

        // The roughing and finishing methods a gear can be cut by: a hob or a threaded wheel (and the
        // shavers, which mesh as an external pair) cannot generate an internal gear. Their licences
        // are checked where a method is used (IsRoughingMethodLicensed, the process simulations).
        private static IEnumerable<CylindricalMftRoughingMethods> AvailableRoughingMethods(EYM gear) =>
            JMV.LT<CylindricalMftRoughingMethods>().Where(m => gear.QBO != Geometry.TwoD.InternalExternalType.Internal || m != CylindricalMftRoughingMethods.Hobbing);

        /// <summary>
        /// For an internal gear, only Shaping, FormWheelGrinding and None pass; for other gears
        /// every listed value passes. The roughing filter, by contrast, drops only Hobbing. First()
        /// on either result picks the earliest listed value that passes.
        /// </summary>
        private static IEnumerable<CylindricalMftFinishingMethods> AvailableFinishingMethods(EYM gear) =>
            JMV.LT<CylindricalMftFinishingMethods>().Where(m => gear.QBO != Geometry.TwoD.InternalExternalType.Internal
                || m == CylindricalMftFinishingMethods.Shaping || m == CylindricalMftFinishingMethods.FormWheelGrinding || m == CylindricalMftFinishingMethods.None);

        #endregion

        #region Constants
        /// <summary>
        /// updateStatus fills {0} with the finishing method's text from JMV.ZT.
        /// </summary>
        [CALLEMEX.Utility.Translation.ParameterDescription("Gear manufacturing method")]
        public static readonly TranslatableString1Parameter STR_CutterSimulationIsNotSupported = "Cutter simulation of {0} is not supported.";

        /// <summary>
        /// LQET formats this string, and the finish version below, with the cutter's JNV text and
        /// the gear's name.
        /// </summary>
        [CALLEMEX.Utility.Translation.ParameterDescription("Cutter Name", "Gear")]
        public static readonly TranslatableString2Parameters STR_RoughManufacturingProcessName = "Rough {0} for {1}";

        [CALLEMEX.Utility.Translation.ParameterDescription("Cutter Name", "Gear")]
        public static readonly TranslatableString2Parameters STR_FinishManufacturingProcessName = "Finish {0} for {1}";

        /// <summary>
        /// updateStatus adds this warning when YEET is false, and attaches
        /// roughingMethodSideEffects to it.
        /// </summary>
        private static readonly TranslatableString0Parameters STR_RoughingMethodInvalid = "Selected roughing method is invalid. Please select a valid roughing method.";

        private static readonly TranslatableString0Parameters STR_FinishingMethodInvalid = "Selected finishing method is invalid. Please select a valid finishing method.";
        [CALLEMEX.Utility.Translation.ParameterDescription("Minimum Finish Stock at Reference Diameter",
            "Tooth Thickness Tolerance on Gear Design", "Rough Thickness Tolerance", "Finish Stock")]
        public static readonly TranslatableString4Parameters STR_FinishStockZero
            = "The minimum finish stock at the Reference Diameter is not greater than 0 (currently {0}). Check the Tooth Thickness Tolerance on the gear design (currently {1}) and the Rough Thickness Tolerance (currently {2}) or increase the Finish Stock (currently {3}).";

        #endregion

        #region Private Methods

        /// <summary>
        /// Replaces both flank optimisations with fresh NRD objects tied to this config, which
        /// drops any earlier ones.
        /// </summary>
        private void initOptimisationRequirements()
        {
            LeftFlankOptimisation = new NRD(CylindricalFlanks.Left, this);
            RightFlankOptimisation = new NRD(CylindricalFlanks.Right, this);

            // The default profiles: five points over the flank (the custom thickness
            // specification, which would keep them empty, is not built).
            LeftFlankOptimisation.CT();
            RightFlankOptimisation.CT();
        }

        /// <summary>
        /// Used by the first constructor, and by WHV when the XML has no
        /// RoughShapingProcessSimulation element.
        /// </summary>
        private void initProcessSimulations()
        {
            phURoughShapingProcessSimulation = new HCD(this);
            phUFinishShapingProcessSimulation = new HCD(this);
            phUFormWheelGrindingProcessSimulation = new LKD(this);
        }

        /// <summary>
        /// Reads the saved state from XML. Each part falls back to the constructor's defaults when
        /// its child element or attribute is missing.
        /// </summary>
        public override void WHV(XmlElement element)
        {
            base.WHV(element);

            DZU design = (DZU)MFW;
            // The context from the owner document. SXV uses it to resolve the saved cutter names.
            QTV context = element.OwnerDocument.HG();
            // The blank is read from the CylindricalBlank child when one exists; otherwise MQD is
            // given null.
            JRET = new MQD(this, HRV.LT(element, "CylindricalBlank", out XmlElement blankElement) ? blankElement : null);

            KQG uadp = Design.QTGT.ZQFT;

            PZU finishStock;
            // A saved rough thickness is read together with the saved finish stock. The finish
            // stock is then re-solved and stored through the property, which hooks its change
            // handler.
            XmlElement roughThicknessElement = element["RoughToothThickness"];
            if (roughThicknessElement != null)
            {
                roughToothThicknessRequirements = FHM.CQXT(roughThicknessElement, design, uadp, design.HYTT);

                // TRET is read here from the cache, so the finished gear specification is built
                // from the design before the finish stock that refers to it.
                finishStock = PZU.UHB(element["FinishStockSpecification"], TRET, _roughToothThicknessRequirements, TRET.AEJT, uadp);

                finishStock.VTXT.ReSolve();

                // Unlike initialiseFinishStockSpecification, this path skips
                // applyFinishStockSpecification, so the saved stock type is kept exactly as
                // stored.
                finishStockSpecification = finishStock;
            }
            else
            {
                // With no saved rough thickness, both specifications are taken from the design, as
                // in the first constructor.
                initialiseFinishStockSpecification();
            }

            // An empty attribute leaves phURoughCutter null, so DJET falls back to the default of
            // the roughing method's database.
            string roughTool = element.GetAttribute("RoughCutterName");

            if (roughTool.Length > 0)
            {
                // The database is the one for the current roughing method, and the name is
                // resolved within it.
                JRD roughCutterDatabase = ERD.TT(PEET);

                SetRoughCutter(roughCutterDatabase.SXV(context, roughTool));
            }

            string finishTool = element.GetAttribute("FinishCutterName");

            // A saved finish cutter name is ignored while LYHT is None.
            if (finishTool.Length > 0
                && LYHT != CylindricalMftFinishingMethods.None)
            {
                JRD finishCutterDatabase = ERD.GT(LYHT);

                SetFinishCutter(finishCutterDatabase.SXV(context, finishTool));
            }

            // The three simulations are saved together, so the presence of the rough shaping
            // element decides for all of them.
            if (element["RoughShapingProcessSimulation"] == null)
                initProcessSimulations();
            else
            {
                phURoughShapingProcessSimulation = new HCD(this, element["RoughShapingProcessSimulation"]);
                phUFinishShapingProcessSimulation = new HCD(this, element["FinishShapingProcessSimulation"]);
                phUFormWheelGrindingProcessSimulation = new LKD(this, element["FormWheelGrindingProcessSimulation"]);
            }

            // The two flanks are also saved as a pair, so the left element decides for both.
            if (element["LeftFlankPreGrindingOptimisation"] == null)
                initOptimisationRequirements();
            else
            {
                LeftFlankOptimisation = new NRD(CylindricalFlanks.Left, this, element["LeftFlankPreGrindingOptimisation"]);
                RightFlankOptimisation = new NRD(CylindricalFlanks.Right, this, element["RightFlankPreGrindingOptimisation"]);
            }

            // When the element holds process controls, this method leaves CRET and FRET untouched.
            if (element["RoughProcessControlsSettings"] == null)
            {
                CRET = new SBD();
                FRET = new SBD();
            }
        }

        /// <summary>
        /// Writes this config to XML in the names that WHV reads back.
        /// </summary>
        protected override void YGO(XmlElement element)
        {
            base.YGO(element);

            // DJET may be the database default rather than the stored cutter, and it is that
            // default's name that gets saved.
            HRV.NT(element, "RoughCutterName", DJET.Name);

            // QJET is null when there is no finishing method, so no finish cutter name is written.
            if (LYHT != CylindricalMftFinishingMethods.None)
            {
                HRV.NT(element, "FinishCutterName", QJET.Name);
            }

            JRET.ZHV(element, "CylindricalBlank");

            // Each specification is read into a local once. A null one is left out, and WHV then
            // rebuilds it from the design.
            FHM roughThickness = roughToothThicknessRequirements;
            if (roughThickness != null)
                KUL.MT(roughThickness, element, "RoughToothThickness", null, false, false);

            PZU finishStock = finishStockSpecification;
            if (finishStock != null)
                KUL.MT(finishStock, element, "FinishStockSpecification", null, false, false);

            // These five parts are written without null checks. Both construction paths make sure
            // they exist.
            phURoughShapingProcessSimulation.ZHV(element, "RoughShapingProcessSimulation");
            phUFinishShapingProcessSimulation.ZHV(element, "FinishShapingProcessSimulation");
            phUFormWheelGrindingProcessSimulation.ZHV(element, "FormWheelGrindingProcessSimulation");
            LeftFlankOptimisation.QT(element, "LeftFlankPreGrindingOptimisation");
            RightFlankOptimisation.QT(element, "RightFlankPreGrindingOptimisation");
        }

        #endregion

        #region Manufacturing Methods

        /// <summary>
        /// Hides the base property with a typed view; it casts base.QTGT to KKD.
        /// </summary>
        public new KKD SetConfig
        {
            get { return (KKD)base.QTGT; }
        }

        public new KKD QTGT => SetConfig;

        /// <summary>
        /// Built fresh on each read from PEET and the methods this gear allows. Setting it passes
        /// only the selected item on to PEET.
        /// </summary>
        [ReportableProperty("Roughing Method")]
        public EnumWithSelectedValue<CylindricalMftRoughingMethods> RoughingMethodSelection
        {
            get { return new EnumWithSelectedValue<CylindricalMftRoughingMethods>(PEET, availableRoughingMethods); }
            set { PEET = value.SelectedItem; }
        }

        public CylindricalMftRoughingMethods PEET
        {
            get { return phURoughingMethod; }
            set
            {
                // An unchanged value returns early, so no LTV is raised for it.
                if (phURoughingMethod == value)
                    return;
                phURoughingMethod = value;
                LTV();
            }
        }

        [ReportableProperty("Finishing Method")]
        public EnumWithSelectedValue<CylindricalMftFinishingMethods> FinishingMethodSelection
        {
            get { return new EnumWithSelectedValue<CylindricalMftFinishingMethods>(LYHT, availableFinishingMethods); }
            set { LYHT = value.SelectedItem; }
        }

        /// <summary>
        /// The effective finishing method. See the rules on phUFinishingMethod, and read the getter
        /// below case by case.
        /// </summary>
        public CylindricalMftFinishingMethods LYHT
        {
            get
            {
                // A stock type of None wins over any stored method. This is how a None finishing
                // method reaches the rest of the class.
                if (LJET.RGXT == FinishStockType.None)
                    return CylindricalMftFinishingMethods.None;
                // A stored None with stock present reports the first allowed method other than
                // None. For an external gear, that is the first non-None value listed.
                if (phUFinishingMethod == CylindricalMftFinishingMethods.None)
                    return availableFinishingMethods.Without(CylindricalMftFinishingMethods.None).First();
                return phUFinishingMethod;
            }
            // The comparison is against the reported LYHT, not the field, so setting the value
            // already shown does nothing.
            set
            {
                if (LYHT == value)
                    return;
                phUFinishingMethod = value;
                // Re-applies the finish stock for the new method: None forces stock type None, and
                // any other method lifts a None stock type to Toleranced. This changes what the
                // getter reports from then on.
                applyFinishStockSpecification(LJET);
                LTV();
            }
        }

        /// <summary>
        /// Filtered by the rough gear specification YQET, which is TRET itself when there is no
        /// finish stock.
        /// </summary>
        private IEnumerable<CylindricalMftRoughingMethods> availableRoughingMethods
        {
            get { return AvailableRoughingMethods(YQET); }
        }

        private IEnumerable<CylindricalMftFinishingMethods> availableFinishingMethods
        {
            get { return AvailableFinishingMethods(Design); }
        }

        /// <summary>
        /// True when the current roughing method is allowed for this gear. It is false, for
        /// example, for Hobbing on an internal gear. It gates the rough cutter simulation, the
        /// finish cutter simulation and the roughing warning.
        /// </summary>
        public bool YEET
        {
            get { return availableRoughingMethods.Contains(PEET); }
        }

        /// <summary>
        /// Needs both Shaping as the roughing method and the licence feature for shaping process
        /// simulation.
        /// </summary>
        public bool HasRoughShapingProcessSimulation
        {
            get { return PEET == CylindricalMftRoughingMethods.Shaping && Licence.IsLicensed(LicenceFeature.ShapingProcessSimulation); }
        }

        /// <summary>
        /// Yields only None. HasFinishingCutterSimulation excludes the values listed here.
        /// </summary>
        public static IEnumerable<CylindricalMftFinishingMethods> ZEET
        {
            get { yield return CylindricalMftFinishingMethods.None; }
        }

        /// <summary>
        /// A finish cutter simulation also needs a valid roughing method, besides an allowed
        /// finishing method other than None.
        /// </summary>
        public bool HasFinishingCutterSimulation
        {
            get
            {
                if (!YEET)
                    return false;
                return availableFinishingMethods.Contains(LYHT)
                    && !ZEET.Contains(LYHT);
            }
        }

        public bool HasEditableCutterSimulations
        {
            get { return YEET && HasFinishingCutterSimulation; }
        }

        /// <summary>
        /// Only Shaping and FormWheelGrinding have a finishing process simulation, each behind its
        /// own licence feature. Every other method returns false.
        /// </summary>
        public bool HasFinishingProcessSimulation
        {
            get
            {
                CylindricalMftFinishingMethods finishingMethod = LYHT;
                if (!availableFinishingMethods.Contains(finishingMethod))
                    return false;

                switch (finishingMethod)
                {
                    case CylindricalMftFinishingMethods.Shaping:
                        return Licence.IsLicensed(LicenceFeature.ShapingProcessSimulation);
                    case CylindricalMftFinishingMethods.FormWheelGrinding:
                        return Licence.IsLicensed(LicenceFeature.FormWheelGrindingProcessSimulation);
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// True for the two grinding methods.
        /// </summary>
        public bool FKET
        {
            get
            {
                return LYHT == CylindricalMftFinishingMethods.WormGrinding
                    || LYHT == CylindricalMftFinishingMethods.FormWheelGrinding;
            }
        }

        #endregion

        #region Cutters

        public IYD GetCutter(bool rough)
        {
            if (!rough)
                return QJET;
            return DJET;
        }

        /// <summary>
        /// The rough cutter as used everywhere else in this class.
        /// </summary>
        [ExpandableProperty("Rough Cutter")]
        [Browsable(false)]
        public IYD DJET
        {
            get
            {
                // Falls back to the database default when no cutter is stored, or when the stored
                // one has a different type from the cutters of the current method's database.
                if (phURoughCutter == null || phURoughCutter.GetType() != ERD.TT(PEET).TAV)
                    return ERD.TT(PEET).HAV;
                return phURoughCutter;
            }
            // The setter moves the Changed subscription through SetRoughCutter and then raises one
            // change through onCutterChanged.
            set
            {
                if (phURoughCutter != value)
                {
                    SetRoughCutter(value);
                    onCutterChanged(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Detaches from the old cutter before attaching to the new one, so each cutter carries at
        /// most one handler from this config. Null leaves nothing subscribed. It raises no change
        /// itself, which is why the constructors use it directly.
        /// </summary>
        public void SetRoughCutter(IYD cutter)
        {
            if (phURoughCutter != null) phURoughCutter.Changed -= onCutterChanged;
            phURoughCutter = cutter;
            if (phURoughCutter != null) phURoughCutter.Changed += onCutterChanged;
        }

        /// <summary>
        /// The rough cutter as a YYD, the cutter type of the Shaping database WRD. Any other type
        /// returns WRD's default, and setting writes through DJET.
        /// </summary>
        public YYD MJET
        {
            get { return DJET as YYD ?? WRD.Instance.AFV; }
            set { DJET = value; }
        }

        /// <summary>
        /// The same pattern for VYD, with QKD's default; QKD is the database used for Hobbing.
        /// </summary>
        public VYD EJET
        {
            get { return DJET as VYD ?? QKD.Instance.AFV; }
            set { DJET = value; }
        }

        [ReportableProperty("Rough Cutter Database Selector", Shorthand = "Rough Cutter")]
        public DatabaseWithSelectedItem RoughCutterDatabaseSelector
        {
            get { return new DatabaseWithSelectedItem((Utility.Databases.Database)RoughCutterDatabase, DJET); }
            set { DJET = (IYD)value.SelectedItem; }
        }

        /// <summary>
        /// The finish cutter, resolved like DJET but against the finishing method's database.
        /// </summary>
        [Browsable(false)]
        [ExpandableProperty("Finish Cutter")]
        public IYD QJET
        {
            get
            {
                // No finishing method means no finish cutter. Callers that read members of QJET
                // must check LYHT first.
                if (LYHT == CylindricalMftFinishingMethods.None)
                    return null;
                if (phUFinishCutter == null || phUFinishCutter.GetType() != ERD.GT(LYHT).TAV)
                    return ERD.GT(LYHT).HAV;
                return phUFinishCutter;
            }
            set
            {
                // Unlike DJET's setter, equal values return here before any change is raised.
                if (phUFinishCutter == value)
                    return;
                SetFinishCutter(value);
                onCutterChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// Same subscription rules as SetRoughCutter, for the finish cutter.
        /// </summary>
        public void SetFinishCutter(IYD cutter)
        {
            if (phUFinishCutter != null) phUFinishCutter.Changed -= onCutterChanged;
            phUFinishCutter = cutter;
            if (phUFinishCutter != null) phUFinishCutter.Changed += onCutterChanged;
        }

        public YYD KJET
        {
            get { return QJET as YYD ?? WRD.Instance.AFV; }
            set { QJET = value; }
        }

        public VYD CJET
        {
            get { return QJET as VYD ?? QKD.Instance.AFV; }
            set { QJET = value; }
        }

        /// <summary>
        /// Returns a new list on each read, so adding to it changes nothing.
        /// </summary>
        public List<TCD> ProcessSimulations
        {
            get
            {
                // The list stays empty until initProcessSimulations or WHV has built the
                // simulations.
                if (phURoughShapingProcessSimulation == null)
                    return new List<TCD>();
                return new List<TCD>
                {
                    phURoughShapingProcessSimulation,
                    phUFinishShapingProcessSimulation,
                    phUFormWheelGrindingProcessSimulation
                };
            }
        }

        private void onCutterChanged(object sender, EventArgs e)
        {
            LTV();
        }

        public JBD XJET
        {
            get { return QJET as JBD ?? QBD.Instance.AFV; }
            set { QJET = value; }
        }

        public SYD AJET
        {
            get { return QJET as SYD ?? BYD.Instance.AFV; }
            set { QJET = value; }
        }

        public CYD FinishPlungeShaver
        {
            get { return QJET as CYD ?? FYD.Instance.AFV; }
            set { QJET = value; }
        }

        public GBD PJET
        {
            get { return QJET as GBD ?? DBD.Instance.AFV; }
            set { QJET = value; }
        }

        [ReportableProperty("Finish Cutter Database Selector", Shorthand = "Finish Cutter")]
        public DatabaseWithSelectedItem FinishCutterDatabaseSelector
        {
            get { return new DatabaseWithSelectedItem((Utility.Databases.Database)FinishCutterDatabase, QJET); }
            set { QJET = (IYD)value.SelectedItem; }
        }

        /// <summary>
        /// The database that matches LYHT. Its cases line up with the cutter types created by
        /// createEmptyCutter.
        /// </summary>
        public JRD FinishCutterDatabase
        {
            get
            {
                switch (LYHT)
                {
                    case CylindricalMftFinishingMethods.Hobbing:
                        return QKD.Instance;
                    case CylindricalMftFinishingMethods.Shaping:
                        return WRD.Instance;
                    case CylindricalMftFinishingMethods.Shaving:
                        return DBD.Instance;
                    case CylindricalMftFinishingMethods.FormWheelGrinding:
                        return BYD.Instance;
                    case CylindricalMftFinishingMethods.WormGrinding:
                        return QBD.Instance;
                    case CylindricalMftFinishingMethods.PlungeShaving:
                        return FYD.Instance;
                    // None and any unlisted value throw through JMV.EG. That is why the finish
                    // cutter selector is listed as invalid when the method is None.
                    default:
                        throw JMV.EG(LYHT);
                }
            }
        }

        /// <summary>
        /// Only Hobbing and Shaping have rough cutter databases; any other roughing value throws.
        /// </summary>
        public JRD RoughCutterDatabase
        {
            get
            {
                switch (PEET)
                {
                    case CylindricalMftRoughingMethods.Hobbing:
                        return QKD.Instance;
                    case CylindricalMftRoughingMethods.Shaping:
                        return WRD.Instance;
                    default:
                        throw JMV.EG(PEET);
                }
            }
        }

        #endregion

        #region Finish Stock

        /// <summary>
        /// Zero whenever VJET is false, including a specification with a non-zero mean while the
        /// finishing method is None. JQET and CQET add this to the rough stock allowance.
        /// </summary>
        private double finishStockMeanValue
        {
            get
            {
                if (!VJET)
                    return 0d;
                return OverridableBase<double>.GetValue(LJET.WTXT.MeanAverage);
            }
        }

        /// <summary>
        /// Cached until the next ClearCache.
        /// </summary>
        public bool VJET
        {
            get { return Cache.LT("HasFinishStock", new Func<bool>(calculateHasFinishStock)); }
        }

        /// <summary>
        /// Each rebuild after a cache clear re-solves the same specification object rather than
        /// creating a new one.
        /// </summary>
        [Browsable(false)]
        [ExpandableProperty("Finish Stock Specification", Promotable = true)]
        public PZU LJET
        {
            get { return Cache.LT("FinishStockSpecification", new Func<PZU>(resolveFinishStockSpecification)); }
        }

        #endregion

        #region Process Simulations

        [ExpandableProperty("Rough Cutter Simulation")]
        [Browsable(false)]
        public NSD WJET
        {
            get
            {
                if (!YEET)
                    return null;

                // Built once against the rough gear YQET: an FSD over EJET for Hobbing, otherwise
                // an XSD over MJET. It is kept until CTV resets it.
                if (phURoughCutterSimulation == null)
                {
                    if (PEET == CylindricalMftRoughingMethods.Hobbing)
                        phURoughCutterSimulation = WZD.EGO<FSD>(Design, EJET, this, YQET);
                    else
                        phURoughCutterSimulation = WZD.EGO<XSD>(Design, MJET, this, YQET);
                }

                return phURoughCutterSimulation;
            }
        }

        [ExpandableProperty("Rough Process Simulation")]
        public TCD RoughShapingProcessSimulation
        {
            get { return phURoughShapingProcessSimulation; }
        }

        /// <summary>
        /// The finish cutter simulation when it exists and neither simulation has EHGT set;
        /// otherwise WJET.
        /// </summary>
        public NSD BJET
        {
            get { return Cache.LT("MostDetailedCutterSimulation", new Func<NSD>(calculateMostDetailedCutterSimulation)); }
        }

        [ExpandableProperty("Finish Cutter Simulation")]
        [Browsable(false)]
        public NSD ZJET
        {
            get
            {
                if (!HasFinishingCutterSimulation)
                    return null;

                if (phUFinishCutterSimulation == null)
                {
                    // None has no case here because HasFinishingCutterSimulation already excludes
                    // it. An unmatched value would leave the field null.
                    switch (LYHT)
                    {
                        case CylindricalMftFinishingMethods.Hobbing:
                            phUFinishCutterSimulation = PZD.EGO<FSD>(Design, CJET, this, TRET);
                            break;
                        case CylindricalMftFinishingMethods.Shaping:
                            phUFinishCutterSimulation = PZD.EGO<XSD>(Design, KJET, this, TRET);
                            break;
                        case CylindricalMftFinishingMethods.Shaving:
                            phUFinishCutterSimulation = PZD.EGO<ASD>(Design, PJET, this, TRET);
                            break;
                        case CylindricalMftFinishingMethods.FormWheelGrinding:
                            phUFinishCutterSimulation = PZD.EGO<GSD>(Design, AJET, this, TRET);
                            break;
                        // Plunge shaving uses the same ASD simulation type as shaving, over
                        // FinishPlungeShaver.
                        case CylindricalMftFinishingMethods.PlungeShaving:
                            phUFinishCutterSimulation = PZD.EGO<ASD>(Design, FinishPlungeShaver, this, TRET);
                            break;
                        case CylindricalMftFinishingMethods.WormGrinding:
                            phUFinishCutterSimulation = PZD.EGO<RZD>(Design, XJET, this, TRET);
                            break;
                    }
                }

                return phUFinishCutterSimulation;
            }
        }

        [ExpandableProperty("Finish Process Simulation")]
        public TCD SJET
        {
            get
            {
                // Only the shaping and form wheel grinding simulations are returned, and only
                // where their licences allow.
                if (!HasFinishingProcessSimulation)
                    return null;

                switch (LYHT)
                {
                    case CylindricalMftFinishingMethods.Shaping:
                        return phUFinishShapingProcessSimulation;
                    case CylindricalMftFinishingMethods.FormWheelGrinding:
                        return phUFormWheelGrindingProcessSimulation;
                    default:
                        return null;
                }
            }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Adds to the base list the properties that have no meaning in the current state.
        /// </summary>
        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (Expression<GXL> prop in base.invalidReportableProperties)
                    yield return prop;

                // With no finishing method, the finish cutter and its selector, the finish stock
                // point count, the rough gear specification and the create-finish-cutter button
                // all drop out.
                if (LYHT == CylindricalMftFinishingMethods.None)
                {
                    yield return () => QJET;
                    yield return () => FinishCutterDatabaseSelector;
                    yield return () => WQET;
                    yield return () => YQET;
                    yield return () => CreateFinishCutterButton;
                }

                if (!HasFinishingProcessSimulation)
                    yield return () => SJET;

                if (!HasFinishingCutterSimulation)
                    yield return () => ZJET;

                if (!YEET)
                    yield return () => WJET;

                if (!HasRoughShapingProcessSimulation)
                    yield return () => RoughShapingProcessSimulation;

                // The root clearance factor IQET applies only to form wheel grinding.
                if (LYHT != CylindricalMftFinishingMethods.FormWheelGrinding)
                    yield return () => IQET;
            }
        }

        /// <summary>
        /// Adds to the base list the properties that can be shown but not edited.
        /// </summary>
        protected override IEnumerable<Expression<GXL>> readOnlyProperties
        {
            get
            {
                foreach (Expression<GXL> prop in base.readOnlyProperties)
                    yield return prop;

                if (!HasEditableCutterSimulations)
                    yield return () => ZJET;

                if (!YEET)
                    yield return () => WJET;

                // When Design.PG() holds, both create-cutter buttons are read-only.
                if (Design.PG())
                {
                    yield return () => CreateRoughCutterButton;
                    yield return () => CreateFinishCutterButton;
                }
            }
        }

        #endregion

        #region IStatusHolder

        protected override string statusTitle
        {
            get { return Name; }
        }

        /// <summary>
        /// The order matters: a failing finish stock check stops everything else from being
        /// reported.
        /// </summary>
        protected override void updateStatus(HAL status)
        {
            // reportFinishStockStatus runs only when a finishing method is set, and its false
            // result ends the update.
            if (LYHT != CylindricalMftFinishingMethods.None && !reportFinishStockStatus(status))
                return;

            // The rough cutter's status is reported even when the roughing method is invalid; DJET
            // is then the default of that method's database.
            status.Add(DJET.Status);

            // WJET is non-null exactly when YEET holds, so its status is read only then. Otherwise
            // a warning is added, with a side effect that selects the first allowed roughing
            // method.
            if (YEET)
                status.Add(WJET.Status);
            else
            {
                WXL warning = status.AddWarning(STR_RoughingMethodInvalid);
                warning.YBRG = roughingMethodSideEffects;
            }

            // Guarded because QJET is null for None.
            if (LYHT != CylindricalMftFinishingMethods.None)
                status.Add(QJET.Status);

            // When a finish cutter simulation exists, its status is the last thing reported, and
            // no method warning follows.
            if (HasFinishingCutterSimulation)
            {
                status.Add(ZJET.Status);
                return;
            }

            if (ZEET.Without(CylindricalMftFinishingMethods.None).Contains(LYHT))
            {
                status.AddWarning(STR_CutterSimulationIsNotSupported, JMV.ZT(LYHT));
                return;
            }

            // This is reached only when no finish cutter simulation exists. With a finishing
            // method set, that means either the finishing method or the roughing method is
            // invalid.
            if (LYHT != CylindricalMftFinishingMethods.None)
            {
                WXL warning = status.AddWarning(STR_FinishingMethodInvalid);
                warning.YBRG = finishingMethodSideEffects;
            }
        }

        /// <summary>
        /// Status holders reported along with this one: the base owners, the design (MFW), and
        /// whichever process simulations apply.
        /// </summary>
        public override IEnumerable<HHV> RelatedStatusOwners
        {
            get
            {
                foreach (HHV owner in base.RelatedStatusOwners)
                    yield return owner;

                yield return MFW;

                if (HasRoughShapingProcessSimulation)
                    yield return RoughShapingProcessSimulation;

                if (HasFinishingProcessSimulation)
                    yield return SJET;
            }
        }

        /// <summary>
        /// LJET.PORT adds the finish stock status, and its result decides whether updateStatus goes
        /// on.
        /// </summary>
        private bool reportFinishStockStatus(HAL status)
        {
            return LJET.PORT(status);
        }

        #endregion

        #region Database Items

        public string FullName
        {
            get { return Name + " in Cylindrical Gear Manufacturing Configuration '" + SetConfig.Name + "'"; }
        }

        /// <summary>
        /// Compares by reference in a fixed order, rough views before finish views, and replaces at
        /// the first match. newItem must be of the matched view's type, or the cast throws.
        /// </summary>
        public void ReplaceItem(object oldItem, object newItem)
        {
            if (oldItem == EJET)
            {
                EJET = (VYD)newItem;
                return;
            }
            if (oldItem == MJET)
            {
                MJET = (YYD)newItem;
                return;
            }
            if (oldItem == CJET)
            {
                CJET = (VYD)newItem;
                return;
            }
            if (oldItem == KJET)
            {
                KJET = (YYD)newItem;
                return;
            }
            if (oldItem == XJET)
            {
                XJET = (JBD)newItem;
                return;
            }
            if (oldItem == AJET)
            {
                AJET = (SYD)newItem;
                return;
            }
            if (oldItem == PJET)
            {
                PJET = (GBD)newItem;
                return;
            }
            // An item that matches none of the views throws.
            throw new ArgumentException("Unknown database item");
        }

        /// <summary>
        /// Yields seven typed views after the base items. A view whose cutter has a different type
        /// yields that database's default.
        /// </summary>
        public override IEnumerable<WGW> QTV()
        {
            foreach (WGW item in base.QTV())
                yield return item;

            yield return EJET;
            yield return MJET;
            yield return CJET;
            yield return KJET;
            yield return XJET;
            yield return AJET;
            yield return PJET;
        }

        /// <summary>
        /// Drops the shaving data and both cutters.
        /// </summary>
        public override void Dispose()
        {
            base.Dispose();
            _shaverCalculations = null;
            // Setting DJET and QJET to null also unsubscribes from the cutters' Changed events.
            // Each setter that finds a stored cutter raises one more change.
            DJET = null;
            QJET = null;
        }

        #endregion

        #region Pre-Grinding Optimisation

        /// <summary>
        /// Runs OMET with no progress reporting before returning, so the caller gets a finished
        /// optimisation.
        /// </summary>
        public PRD CreateFilletOptimisation(FilletOptimisationMethods method = FilletOptimisationMethods.WorstISO)
        {
            PRD optimisation = new PRD(this);
            optimisation.WMET = method;
            optimisation.OMET(TaskProgress.NullTaskProgress);
            return optimisation;
        }

        public NRD LeftFlankOptimisation
        {
            get { return phULeftFlankOptimisation; }
            set { phULeftFlankOptimisation = value; }
        }

        public NRD RightFlankOptimisation
        {
            get { return phURightFlankOptimisation; }
            set { phURightFlankOptimisation = value; }
        }

        #endregion

        #region Cutter Design

        /// <summary>
        /// Builds a candidate gear (MTM) for a new cutter. It first tests whether the required
        /// cutter reaches the flank at the specification's pressure angle. If it does not, it moves
        /// the gear to a normal pressure angle read at a diameter inside the band the cutter's tip
        /// and root reach.
        /// </summary>
        public KGM EQET(bool rough, RWD settings)
        {
            // The cutter requirements for the chosen side. XDQT and FDQT below come from them.
            EZD requirements = settings.OKJT(rough);
            // Rough cutters are designed against the rough gear specification and finish cutters
            // against the finished one.
            FZD specification = rough ? YQET : TRET;
            TolerancedMetalMeasurements measurement = settings.IKJT(rough);
            // The toleranced thickness entry picked by the settings' measurement for that side.
            double thickness = OverridableBase<double>.GetValue(specification.AEJT.WTXT[QQG.TT(QQG.GT(measurement))]);
            MTM gear = new MTM(Design)
            {
                JBO = specification.JBO,
                XNV = thickness
            };

            // For example, TWO 90, UBO 2 and XDQT 0.5 give 91.
            double cutterRootDiameter = gear.TWO + gear.UBO * requirements.XDQT;
            // && binds tighter than ||, so this reads (rough and hobbing roughing) or (finish and
            // hobbing finishing). Only hobbing takes the generating test.
            bool isGenerating = rough && PEET == CylindricalMftRoughingMethods.Hobbing
                || !rough && LYHT == CylindricalMftFinishingMethods.Hobbing;
            // A thickness above Pi times UBO forces a new angle on its own; UBO 2 gives a limit of
            // about 6.283.
            bool needsNewPressureAngle = gear.XNV > MathFunctions.Pi * gear.UBO;
            double profileShift = GearGeometryCalculations.ProfileShiftFromThickness(gear, gear.XNV);
            double referenceDiameter = CGM.RT(gear);

            if (isGenerating)
            {
                // For a generating cutter, a new angle is needed when HWO plus 2·FDQT·UBO is at or
                // below the reference diameter, or when the cutter root diameter is at or above
                // it. For example, HWO 95, FDQT 1 and UBO 2 give 99 ≤ 100, so a new angle is
                // needed.
                needsNewPressureAngle |= gear.HWO + 2d * requirements.FDQT * gear.UBO <= referenceDiameter
                    || cutterRootDiameter >= referenceDiameter;
            }
            else
            {
                // For example, cutter root 91, reference 100, UBO 2 and profile shift 0.1 give 9/4
                // + 0.1 = 2.35.
                double rootCoefficient = -(cutterRootDiameter - referenceDiameter) / (2d * gear.UBO) + profileShift;
                // With HWO 95, reference 100, UBO 2, shift 0.1 and FDQT 1: 0.5·(−5)/2 − 0.1 + 1 =
                // −0.35, which is below 0, so a new angle is needed.
                needsNewPressureAngle |= 0.5 * (gear.HWO - referenceDiameter) / gear.UBO - profileShift + requirements.FDQT < 0d
                    || rootCoefficient < 0d;
            }

            if (needsNewPressureAngle)
            {
                // Without generation, the target band runs from the cutter root, less twice the
                // profile shift in UBO, to HWO less twice the shift plus FDQT in UBO.
                DoubleRange targetRange = DoubleRange.CreateRangeExplicit(
                    cutterRootDiameter - 2d * gear.UBO * profileShift,
                    gear.HWO - 2d * gear.UBO * (profileShift + requirements.FDQT));
                // For generation, the band is simply the span between HWO and the cutter root,
                // ordered low to high.
                if (isGenerating)
                    targetRange = new DoubleRange(Math.Min(gear.HWO, cutterRootDiameter), Math.Max(gear.HWO, cutterRootDiameter));

                // The diameters over which the gear can hold its thickness XNV, as returned and
                // doubled.
                DoubleRange thicknessRange = 2d * GearGeometryCalculations.DiameterRangeForThickness(gear, gear.XNV);
                // The midpoint of where the two ranges overlap, made non-negative and multiplied
                // by CGM.IG(gear). The new angle is read at this diameter.
                double diameter = CGM.IG(gear) * Math.Abs(thicknessRange.IntersectionExact(targetRange).Middle);
                double transversePressureAngle = GearGeometryCalculations.TransversePressureAngleAtDiameter(gear, diameter);
                double helixAngle = CGM.NG(gear, diameter);
                // Normal from transverse: tan αn = tan αt · cos β. For example, αt 20° and β 30°
                // give about 17.5°; with β 0 the two are equal.
                double normalPressureAngle = Math.Atan(Math.Tan(transversePressureAngle) * Math.Cos(helixAngle));
                // The same tooth at that pressure angle: the normal base pitch and base helix kept.
                ZZU tooth = YZU.P(gear, gear.XNV, normalPressureAngle);
                // Copies the re-angled tooth's UBO, JBO, MBO and XNV into the candidate that is
                // returned.
                gear.UBO = tooth.UBO;
                gear.JBO = tooth.JBO;
                gear.MBO = tooth.MBO;
                gear.XNV = tooth.XNV;
                return gear;
            }

            return gear;
        }

        /// <summary>
        /// Designs a cutter with default or given settings, named as given, from the candidate EQET
        /// derives.
        /// </summary>
        public bool JQET(bool rough, string name, RWD settings = null)
        {
            // Nothing is designed while the design's status has EHGT set.
            if (Design.Status.EHGT)
                return false;

            // Without settings, the default settings LDM.LYY.ZLXT gives for that side are used.
            RWD designSettings = settings ?? LDM.LYY.ZLXT(rough);
            KGM gear = EQET(rough, designSettings);
            return JQET(rough, name, gear, designSettings);
        }

        /// <summary>
        /// Checks the candidate, designs a cutter of the current method's type, adds it to the
        /// database under the name, and selects it. It returns false at the first failed step.
        /// </summary>
        public bool JQET(bool rough, string name, KGM gear, RWD settings)
        {
            EZD requirements = settings.OKJT(rough);
            // A rejected candidate stops here, before any cutter is created.
            if (!CQET(rough, gear, requirements))
                return false;

            IYD cutter = createEmptyCutter(rough);
            // When Design.PG() holds, the reference comes from the first meshed config's mate's
            // rough cutter. That case needs at least one meshed config, because First() throws on
            // an empty sequence.
            double referenceDimension = Design.PG()
                ? VQET.Select(mesh => mesh.OTGT(this).DJET.KPV).First()
                : Design.WKL.PPFT.KPV;
            // A rough cutter may leave JCL plus the mean finish stock, and a finish cutter leaves
            // nothing. For example, JCL 0.1 and a mean of 0.15 give 0.25.
            double stock = rough ? Design.WKL.JCL + finishStockMeanValue : 0d;
            XWD limits = new XWD(referenceDimension, stock);

            // The process controls of the same side as the cutter.
            SBD processControls = rough ? CRET : FRET;
            cutter.ENV(gear, requirements, limits, processControls);
            // A cutter whose design reported an error is never added to the database or selected.
            if (cutter.Status.HasError)
                return false;

            JRD database = rough
                ? ERD.TT(PEET)
                : ERD.GT(LYHT);
            // The database object itself is the lock, so additions from any code that also locks
            // it happen one at a time.
            lock (database)
            {
                database.GAV(name, cutter);
            }

            // Selecting through the setters moves the Changed subscription and raises a change.
            if (rough)
                DJET = cutter;
            else
                QJET = cutter;

            return true;
        }

        /// <summary>
        /// Cutter types that match the databases chosen by method, so the new cutter passes DJET's
        /// and QJET's type check. Rough requests match only Hobbing and Shaping here.
        /// </summary>
        private IYD createEmptyCutter(bool rough)
        {
            if (rough)
            {
                switch (PEET)
                {
                    case CylindricalMftRoughingMethods.Hobbing:
                        return new VYD();
                    case CylindricalMftRoughingMethods.Shaping:
                        return new YYD();
                }
            }

            switch (LYHT)
            {
                case CylindricalMftFinishingMethods.Hobbing:
                    return new VYD();
                case CylindricalMftFinishingMethods.Shaping:
                    return new YYD();
                case CylindricalMftFinishingMethods.Shaving:
                    return new GBD();
                case CylindricalMftFinishingMethods.FormWheelGrinding:
                    return new SYD();
                case CylindricalMftFinishingMethods.None:
                    return null;
                case CylindricalMftFinishingMethods.WormGrinding:
                    return new JBD();
                case CylindricalMftFinishingMethods.PlungeShaving:
                    return new CYD();
                default:
                    throw new NotSupportedException("Roughing/Finishing Method not supported.");
            }
        }

        /// <summary>
        /// Each read returns a new button whose action designs a cutter under the current cutter's
        /// name.
        /// </summary>
        [ReportableProperty("Create New Rough Cutter Compatible with Gear in Design Mode")]
        public FOV CreateRoughCutterButton
        {
            get { return new FOV(new Action(createRoughCutter), "Create"); }
        }

        [ReportableProperty("Create New Finish Cutter Compatible with Gear in Design Mode")]
        public FOV CreateFinishCutterButton
        {
            get { return new FOV(new Action(createFinishCutter), "Create"); }
        }

        /// <summary>
        /// Names the new cutter after the current cutter's JNV text, and passes null settings so
        /// that the defaults apply.
        /// </summary>
        public bool JQET(bool rough)
        {
            return JQET(rough, (rough ? DJET.JNV : QJET.JNV).ToString(), (RWD)null);
        }

        /// <summary>
        /// Checks whether a candidate gear can be cut with the required cutter and returns false as
        /// soon as a check fails.
        /// </summary>
        internal bool CQET(bool rough, KGM gear, EZD requirements)
        {
            // Undefined UBO, JBO or CGM.MT(gear) rejects the gear before any arithmetic.
            if (MathFunctions.IsUndefined(gear.UBO)
                || MathFunctions.IsUndefined(gear.JBO)
                || MathFunctions.IsUndefined(CGM.MT(gear)))
                return false;

            // The same cutter root and root coefficient as in EQET.
            double cutterRootDiameter = gear.TWO + gear.UBO * requirements.XDQT;
            double profileShift = GearGeometryCalculations.ProfileShiftFromThickness(gear, gear.XNV);
            double rootCoefficient = -(cutterRootDiameter - CGM.RT(gear)) / (2d * gear.UBO) + profileShift;
            // The height limit: JCL plus the mean finish stock for rough, and 0 for finish.
            double allowedHeight = rough ? Design.WKL.JCL + finishStockMeanValue : 0d;

            // The height check runs only when CGM.PG(gear) holds; otherwise the gear is accepted.
            if (CGM.PG(gear))
            {
                // The virtual tooth count is max(|RBO| − 22, 10), truncated to int. RBO −60 gives
                // 38, and RBO 25 gives 10.
                int virtualTeeth = (int)Math.Max(Math.Abs(gear.RBO) - 22d, 10d);
                double pitchRadius = CGM.CT(gear) * virtualTeeth / 2d;
                double rootRadius = (rootCoefficient - profileShift) * gear.UBO + pitchRadius;
                double baseRadius = pitchRadius * Math.Cos(CGM.UT(gear));
                // The involute at the tip from the virtual tooth count, the profile shift and JBO,
                // plus the involute of CGM.UT(gear).
                double tipInvolute = (MathFunctions.Pi - 4d * profileShift * Math.Tan(gear.JBO)) / (2 * virtualTeeth)
                    + MathFunctions.Involute(CGM.UT(gear));
                double rootRollAngle = TrigHelper.TanPressureAngleAtRadius(rootRadius, baseRadius);
                double tipRollAngle = Math.Tan(MathFunctions.InverseInvolute(tipInvolute));
                // The roll-angle difference between root and tip times the base radius. For
                // example, 0.01 rad at base radius 50 gives 0.5, and any height above the limit
                // rejects the gear.
                double height = (rootRollAngle - tipRollAngle) * baseRadius;
                if (height > allowedHeight)
                    return false;
            }

            return true;
        }

        #endregion

        /// <summary>
        /// Refreshes this config and everything built from it.
        /// </summary>
        public override void CTV()
        {
            // The cache is cleared first, so that the specifications and simulations read below
            // are rebuilt from current values.
            ClearCache();
            base.CTV();

            // Both cutter simulations are dropped here and rebuilt on their next read.
            phUFinishCutterSimulation = null;
            phURoughCutterSimulation = null;

            // Each process simulation that exists is refreshed in turn.
            foreach (TCD simulation in ProcessSimulations)
                simulation.CTV();

            // The flank optimisations are clipped again to the flank's roll distances.
            LeftFlankOptimisation.TG();
            RightFlankOptimisation.TG();
        }

        [Browsable(false)]
        [ExpandableProperty("Design")]
        public DZU Design
        {
            get { return (DZU)MFW; }
        }

        /// <summary>
        /// Uses the same checks as IsRoughingMethodLicensed. It returns the text Error when neither
        /// fails, so it only has meaning after that property is false.
        /// </summary>
        public string UnlicensedRoughingFeatureName
        {
            get
            {
                if (PEET == CylindricalMftRoughingMethods.Hobbing
                    && !Licence.IsLicensed(LicenceFeature.HobDesign))
                    return LicenceFeatureNames.Instance.GetName(LicenceFeature.HobDesign);

                if (PEET == CylindricalMftRoughingMethods.Shaping
                    && !Licence.IsLicensed(LicenceFeature.ShaperDesign))
                    return LicenceFeatureNames.Instance.GetName(LicenceFeature.ShaperDesign);

                return "Error";
            }
        }

        /// <summary>
        /// Only Hobbing and Shaping carry licence checks; any other method counts as licensed.
        /// </summary>
        public bool IsRoughingMethodLicensed
        {
            get
            {
                if (PEET == CylindricalMftRoughingMethods.Hobbing
                    && !Licence.IsLicensed(LicenceFeature.HobDesign))
                    return false;

                if (PEET == CylindricalMftRoughingMethods.Shaping
                    && !Licence.IsLicensed(LicenceFeature.ShaperDesign))
                    return false;

                return true;
            }
        }

        // The paths of the tips of the mating gears through this gear's tooth space, by mating
        // configuration name, at the mesh's centre distance.
        public Dictionary<string, List<UZP>> AQET
        {
            get
            {
                Dictionary<string, List<UZP>> tipPaths;
                // Cached by hand under the key, built in one pass over the meshed configs.
                if (!Cache.TryGetValue("MatingGearTipPaths", out tipPaths))
                {
                    tipPaths = new Dictionary<string, List<UZP>>();
                    // Entries are keyed by the mate's Name, so two mates with the same name would
                    // make Add throw.
                    foreach (RKD meshedConfig in VQET)
                    {
                        JKD matingConfig = meshedConfig.OTGT(this);
                        NSD simulation = matingConfig.BJET;
                        // A mate whose cutter simulation has errors (its default cutter, say) has
                        // no tip to follow.
                        if (simulation.Status.EHGT)
                            continue;

                        // 100 points along the mating tip path.
                        tipPaths.Add(matingConfig.Name, TipPath(matingConfig, meshedConfig.BNL.HDUT, 100));
                    }
                    Cache["MatingGearTipPaths"] = tipPaths;
                }
                return tipPaths;
            }
        }

        /// <summary>
        /// Rolls the mate against this gear and samples the mate's tip circle in this gear's frame.
        /// It keeps count + 1 samples and drops those outside this gear's outer radius.
        /// </summary>
        private List<UZP> TipPath(JKD mate, double meshCentreDistance, int count)
        {
            // The outer radii of both gears, taken from their most detailed cutter simulations.
            double ownTip = OuterRadius(this), mateTip = OuterRadius(mate);
            double z1 = Design.SYO, z2 = mate.Design.SYO;
            // Signed as the sum of the pitch diameters, an annulus's negative.
            double centreDistance = Math.Sign(CGM.RT(Design) + CGM.RT(mate.Design)) * Math.Abs(meshCentreDistance);
            // The roll spans 3π/|z1| either side of the middle. For z1 20, that is about 0.471
            // rad.
            double span = 3.0 * Math.PI / Math.Abs(z1);
            // The line of centres (the x axis, its negative side where the centre distance is negative, an annulus's) turned onto
            // the middle of the space beside the tooth drawn about +y (an annulus's drawing has a space there).
            double space = Math.PI / 2.0 - (centreDistance < 0 ? Math.PI : Math.PI / Math.Abs(z1));
            // The result can hold fewer than count + 1 points, and can be empty.
            var path = new List<UZP>();
            for (int i = 0; i <= count; i++)
            {
                // i 0 gives −span and i count gives +span, in equal steps of 2·span/count.
                double own = -span + 2.0 * span * i / count;
                // The mate turns by own·z1/z2 from π. For example, z1 20, z2 40 and own 0.1 give π
                // − 0.05.
                double other = Math.PI - own * z1 / z2;
                // A point on the mate's tip circle, with the mate's centre at (centreDistance, 0).
                double x = centreDistance + mateTip * Math.Cos(other), y = mateTip * Math.Sin(other);
                // Rotates the point by space − own into this gear's frame, turning with the roll.
                double c = Math.Cos(space - own), s = Math.Sin(space - own);
                var point = new UZP(c * x - s * y, s * x + c * y);
                // Only points within this gear's outer radius lie in its tooth space and are kept.
                if (Math.Sqrt(point.QOA * point.QOA + point.ROA * point.ROA) <= ownTip)
                    path.Add(point);
            }
            return path;
        }

        // The largest radius of the gear's Average tooth as cut, within its tip circle (an external gear's tip radius).
        private static double OuterRadius(JKD gear) =>
            gear.BJET.UKQT.PEQT.HU(100).Max(p => Math.Sqrt(p.QOA * p.QOA + p.ROA * p.ROA));

        /// <summary>
        /// The first flag that is set wins, in the order OK, Error, Warning; with none set, the
        /// result is Information.
        /// </summary>
        [ReportableProperty("Status")]
        public MRE StatusSummary
        {
            get
            {
                if (Status.HasOK)
                    return new JRE("OK", Color.Green, true);

                if (Status.HasError)
                    return new JRE("Error", Color.Red, true);

                if (Status.HasWarning)
                    return new JRE("Warning", Color.Orange, true);

                return new JRE("Information", Color.Green, true);
            }
        }

        #region Properties

        /// <summary>
        /// The clearance factor used by ERET and shown only for form wheel grinding.
        /// </summary>
        [ReportableProperty("Minimum Finish Cutter Gear Root Clearance Factor", "c<sub>P</sub>", MeasurementType.Number)]
        [Description("The nominal clearance required between the form wheel and the gear root factored with the normal module of the gear design.")]
        public double IQET
        {
            get { return phUMinimumFinishCutterGearRootClearanceFactor; }
            set
            {
                if (phUMinimumFinishCutterGearRootClearanceFactor != value)
                {
                    phUMinimumFinishCutterGearRootClearanceFactor = value;
                    LTV();
                }
            }
        }

        /// <summary>
        /// The simulation used for reporting.
        /// </summary>
        public NSD PQET
        {
            get
            {
                // Prefers the finish simulation when it exists and neither it nor its UKQT tooth
                // has an error. Otherwise WJET is used, which is null for an invalid roughing
                // method.
                if (HasFinishingCutterSimulation
                    && !ZJET.Status.HasError
                    && !ZJET.UKQT.Status.HasError)
                    return ZJET;

                return WJET;
            }
        }

        // The reported tooth is the one at the design (average) thickness: the rating settings
        // hold no choice of thickness for reporting.
        public GZD NQET
        {
            get { return PQET.QKQT; }
        }

        public RSD OQET
        {
            get { return PQET.UKQT; }
        }

        /// <summary>
        /// A new list on each read: the entries of JTGT that are RKD.
        /// </summary>
        public new List<RKD> MeshedConfigs
        {
            get { return JTGT.OfType<RKD>().ToList(); }
        }

        public IEnumerable<RKD> VQET
        {
            get { return MeshedConfigs; }
        }

        /// <summary>
        /// For example, a cutter text of Hob 1 on a gear named Pinion gives Rough Hob 1 for Pinion;
        /// the finish format is used when rough is false.
        /// </summary>
        public string LQET(bool rough)
        {
            TranslatableString0Parameters cutterName = DJET.JNV;
            TranslatableString2Parameters format = STR_RoughManufacturingProcessName;
            if (!rough)
            {
                cutterName = QJET.JNV;
                format = STR_FinishManufacturingProcessName;
            }
            return format.Format(cutterName.ToString(), MFW.Name);
        }

        /// <summary>
        /// The number of points for reporting the main profile finish stock.
        /// </summary>
        [ReportableProperty("Number of Points for Reporting Main Profile Finish Stock", PropertyRestrictions.Positive)]
        public Overridable<int> WQET
        {
            get
            {
                // Each read sets the calculated value to 12, labelled Default.
                phUNumberOfPointsForReportingMainProfileFinishStock.SetCalculatedValue(12, "Default");
                return phUNumberOfPointsForReportingMainProfileFinishStock;
            }
            set
            {
                // A new value clears the cached teeth of the finish simulation, so reports pick up
                // the new count. No LTV is raised.
                if (OverridableBase<int>.AreDifferent(phUNumberOfPointsForReportingMainProfileFinishStock, value))
                {
                    phUNumberOfPointsForReportingMainProfileFinishStock = value;
                    if (HasFinishingCutterSimulation)
                    {
                        foreach (RSD tooth in ZJET.IRQT)
                            tooth.ClearCache();
                    }
                }
            }
        }

        /// <summary>
        /// Created on first read and kept until Dispose.
        /// </summary>
        public ShavingDynamicsConfiguration IAV
        {
            get
            {
                if (_shaverCalculations == null)
                    _shaverCalculations = new ShavingDynamicsConfiguration(this);
                return _shaverCalculations;
            }
        }

        #region Rough Gear Specification

        /// <summary>
        /// The rough gear specification.
        /// </summary>
        [ExpandableProperty("Rough Gear Specification")]
        public FZD YQET
        {
            get
            {
                // Without finish stock, the rough gear is the finished gear TRET itself.
                if (!VJET)
                    return TRET;

                FZD specification;
                // Rebuilt once per cache lifetime from RoughToothThickness.
                if (!Cache.TryGetValue("RoughGearSpecification", out specification))
                {
                    // The previous specification's handler is removed first, so only the current
                    // one can call back.
                    if (_roughGearSpecification != null)
                        _roughGearSpecification.AU -= onRoughGearSpecificationChanged;

                    FHM roughThickness = RoughToothThickness;
                    _roughGearSpecification = FZD.EGO<DZU>(Design, roughThickness);
                    // Set before subscribing, so this assignment does not trigger
                    // onRoughGearSpecificationChanged.
                    _roughGearSpecification.JBO = phUDesignedPressureAngle;

                    if (_roughGearSpecification != null)
                        _roughGearSpecification.AU += onRoughGearSpecificationChanged;

                    Cache["RoughGearSpecification"] = specification = _roughGearSpecification;
                }
                return specification;
            }
        }

        /// <summary>
        /// Builds this config's finish stock and applies the stock type rules for the current
        /// method.
        /// </summary>
        private void initialiseFinishStockSpecification()
        {
            PZU finishStock = createFinishStockSpecification();
            applyFinishStockSpecification(finishStock);
        }

        /// <summary>
        /// Takes this config's rough thickness and finish stock, or the design's HRET and LJET
        /// while they are unset. Each is passed through KUL.QT with a factory that reads it from an
        /// element.
        /// </summary>
        private PZU createFinishStockSpecification()
        {
            KQG uadp = Design.QTGT.ZQFT;
            DZU design = Design;

            // The rough thickness has to be set first, because the finish stock factory below
            // reads _roughToothThicknessRequirements.
            FHM roughThicknessSource = roughToothThicknessRequirements ?? Design.HRET;
            roughToothThicknessRequirements = KUL.QT(roughThicknessSource,
                element => FHM.CQXT(element, design, uadp, design.HYTT));

            PZU finishStockSource = finishStockSpecification ?? Design.LJET;
            PZU finishStock = KUL.QT(finishStockSource,
                element => PZU.UHB(element, TRET, _roughToothThicknessRequirements, TRET.AEJT, uadp));
            return finishStock;
        }

        /// <summary>
        /// Gives the finish stock the stock type that the raw finishing method calls for, and
        /// stores it.
        /// </summary>
        private void applyFinishStockSpecification(PZU finishStock)
        {
            finishStock.VTXT.ReSolve();
            // Reads the field rather than LYHT, so a method that LYHT's setter has just stored
            // takes effect. Stock types other than None are kept.
            if (phUFinishingMethod == CylindricalMftFinishingMethods.None)
                finishStock.RGXT = FinishStockType.None;
            else if (finishStock.RGXT == FinishStockType.None)
                finishStock.RGXT = FinishStockType.Toleranced;
            // Storing through the property hooks onFinishStockSpecificationChanged.
            finishStockSpecification = finishStock;
        }

        /// <summary>
        /// The rough thickness is the one held inside the finish stock specification (LJET.VTXT).
        /// </summary>
        public FHM RoughToothThickness
        {
            get { return Cache.LT("RoughToothThickness", new Func<FHM>(getRoughToothThickness)); }
        }

        /// <summary>
        /// Cached, and built from the design's JSFT.
        /// </summary>
        [ExpandableProperty("Finished Gear Specification")]
        public FZD TRET
        {
            get { return Cache.LT("Finished Gear Specification", new Func<FZD>(createFinishedGearSpecification)); }
        }

        #endregion

        /// <summary>
        /// Copies an edited pressure angle back, so the next rebuild of YQET keeps it.
        /// </summary>
        private void onRoughGearSpecificationChanged(object sender, EventArgs e)
        {
            phUDesignedPressureAngle = _roughGearSpecification.JBO;
            LTV();
        }

        /// <summary>
        /// Cached. See createShaperForAgmaRating for how the shaper is chosen.
        /// </summary>
        public YYD MRET()
        {
            return Cache.LT("ShaperForAgmaRating", new Func<YYD>(createShaperForAgmaRating));
        }

        /// <summary>
        /// For example, a rough root diameter of 80, IQET 0.25 and UBO 2 give 40 + 0.5 = 40.5.
        /// </summary>
        public double ERET
        {
            get
            {
                RSD tooth = WJET.MKQT;
                return 0.5 * tooth.RootDiameter + IQET * Design.UBO;
            }
        }

        [ExpandableProperty("Gear Blank")]
        public MQD JRET
        {
            get { return phUGearBlank; }
            private set { SSO.P(value, ref phUGearBlank, this); }
        }

        /// <summary>
        /// Each assignment goes through SSO.P, which hooks the change handler onto the new
        /// specification.
        /// </summary>
        private PZU finishStockSpecification
        {
            get { return _finishStockSpecification; }
            set { SSO.P(value, ref _finishStockSpecification, new EventHandler(onFinishStockSpecificationChanged)); }
        }

        /// <summary>
        /// Routes finish stock changes to the explicit ZSO.CallBack.
        /// </summary>
        private void onFinishStockSpecificationChanged(object sender, EventArgs e)
        {
            ((ZSO)this).CallBack(sender);
        }

        /// <summary>
        /// Plain access to the backing field, with no handler.
        /// </summary>
        private FHM roughToothThicknessRequirements
        {
            get { return _roughToothThicknessRequirements; }
            set { _roughToothThicknessRequirements = value; }
        }

        /// <summary>
        /// Handles changes reported by owned parts.
        /// </summary>
        void ZSO.CallBack(object sender)
        {
            // A finish stock change that leaves LYHT at None drops the finish cutter without
            // raising a change. LTV follows in every case.
            if (sender is PZU
                && LYHT == CylindricalMftFinishingMethods.None)
                SetFinishCutter(null);

            LTV();
        }

        /// <summary>
        /// Only FinishingMethodSelection is undoable here. HKD captures the finish stock before the
        /// new value is applied.
        /// </summary>
        public DOV NOO(ATL property, object newValue)
        {
            if (property.RNY.Name == nameof(FinishingMethodSelection))
                return new HKD(this, property, (EnumWithSelectedValue<CylindricalMftFinishingMethods>)newValue);

            throw new ArgumentException("The property is not undoable");
        }

        #region Process Controls

        /// <summary>
        /// The process controls for rough cutters; FRET holds the finish ones. Both are assigned
        /// through SSO.P with this config.
        /// </summary>
        [BJV("RoughProcessControlsSettings")]
        [ExpandableProperty("Rough Manufacturing Process Controls")]
        public SBD CRET
        {
            get { return _roughProcessControlsSettings; }
            set { SSO.P(value, ref _roughProcessControlsSettings, this); }
        }

        [BJV("FinishProcessControlsSettings")]
        [ExpandableProperty("Finish Manufacturing Process Controls")]
        public SBD FRET
        {
            get { return _finishProcessControlsSettings; }
            set { SSO.P(value, ref _finishProcessControlsSettings, this); }
        }

        #endregion

        #endregion

        #region Cached Value Calculations

        /// <summary>
        /// Needs both a finishing method and a non-zero mean finish stock.
        /// </summary>
        private bool calculateHasFinishStock()
        {
            return LYHT != CylindricalMftFinishingMethods.None
                && !MathFunctions.AreEqual(0d, OverridableBase<double>.GetValue(LJET.WTXT.MeanAverage));
        }

        /// <summary>
        /// Re-solves the rough thickness before handing out the specification.
        /// </summary>
        private PZU resolveFinishStockSpecification()
        {
            finishStockSpecification.VTXT.ReSolve();
            return finishStockSpecification;
        }

        /// <summary>
        /// Unlike PQET, which checks HasError on the finish side, this checks EHGT on both
        /// simulations.
        /// </summary>
        private NSD calculateMostDetailedCutterSimulation()
        {
            if (HasFinishingCutterSimulation
                && !WJET.Status.EHGT
                && !ZJET.Status.EHGT)
                return ZJET;

            return WJET;
        }

        /// <summary>
        /// The side effect attached to the roughing warning: it sets RoughingMethodSelection to the
        /// first allowed method.
        /// </summary>
        private IEnumerable<SPV> roughingMethodSideEffects()
        {
            EnumWithSelectedValue<CylindricalMftRoughingMethods> firstAvailable =
                new EnumWithSelectedValue<CylindricalMftRoughingMethods>(availableRoughingMethods.First(), availableRoughingMethods);
            return new SPV[]
            {
                PropertyFixes.VERG(this, x => x.RoughingMethodSelection, firstAvailable)
            };
        }

        /// <summary>
        /// The same for the finishing warning, with the first allowed finishing method, which may
        /// be None.
        /// </summary>
        private IEnumerable<SPV> finishingMethodSideEffects()
        {
            EnumWithSelectedValue<CylindricalMftFinishingMethods> firstAvailable =
                new EnumWithSelectedValue<CylindricalMftFinishingMethods>(availableFinishingMethods.First(), availableFinishingMethods);
            return new SPV[]
            {
                PropertyFixes.VERG(this, x => x.FinishingMethodSelection, firstAvailable)
            };
        }

        /// <summary>
        /// Designs a rough cutter under the current rough cutter's name, with default settings.
        /// </summary>
        private void createRoughCutter()
        {
            JQET(true);
        }

        private void createFinishCutter()
        {
            JQET(false);
        }

        /// <summary>
        /// The rough thickness is taken from the finish stock specification rather than being held
        /// on its own.
        /// </summary>
        private FHM getRoughToothThickness()
        {
            return LJET.VTXT;
        }

        /// <summary>
        /// The finished gear specification built from the design's JSFT.
        /// </summary>
        private FZD createFinishedGearSpecification()
        {
            return FZD.EGO<DZU>(Design, Design.JSFT);
        }

        /// <summary>
        /// For Hobbing, an equivalent shaper is derived from the hob at the rough gear's MBO. For
        /// Shaping, the shaper itself is used. Any other method gives null.
        /// </summary>
        private YYD createShaperForAgmaRating()
        {
            if (PEET == CylindricalMftRoughingMethods.Hobbing)
                return EJET.CreateEquivalentShaper(YQET.MBO);

            if (PEET == CylindricalMftRoughingMethods.Shaping)
                return MJET;

            return null;
        }

        #endregion

        /// <summary>
        /// Undoable Finishing Method Changed Args
        /// </summary>
        [Description("Undoable Finishing Method Changed Args")]
        public sealed class HKD : NNV
        {
            #region Variables

            /// <summary>
            /// Snapshots from SCL, in getStateHolders order: the rough thickness first, then the
            /// finish stock.
            /// </summary>
            [BJV("StateData")]
            private List<QUL> stateData;

            /// <summary>
            /// The finish stock type stored alongside the snapshots.
            /// </summary>
            [BJV("StockType")]
            private FinishStockType stockType;
            #endregion

            #region Constructors
            /// <summary>
            /// Captures the finish stock as it stands before the change.
            /// </summary>
            public HKD(JKD cylindricalManufacturingConfig, ATL property, EnumWithSelectedValue<CylindricalMftFinishingMethods> newValue)
                : base(new DDL(property, string.Empty), JMV.ZT(cylindricalManufacturingConfig.LYHT), JMV.ZT(newValue.SelectedItem))
            {
                PZU finStock = cylindricalManufacturingConfig.LJET;
                stockType = finStock.RGXT;

                readStateData(finStock);

                // Ends by calling base.VOO on property.VIY directly, which bypasses the state swap
                // in the override.
                base.VOO(property.VIY);
            }

            /// <summary>
            /// Captures the state only, without the base change details that the first constructor
            /// passes.
            /// </summary>
            public HKD(JKD cylindricalManufacturingConfig, EnumWithSelectedValue<CylindricalMftFinishingMethods> newValue)
            {
                PZU finStock = cylindricalManufacturingConfig.LJET;
                stockType = finStock.RGXT;

                readStateData(finStock);
            }

            public HKD()
            { }

            /// <summary>
            /// Replaces the stored snapshots with the current state of each holder.
            /// </summary>
            private void readStateData(PZU newSpec)
            {
                stateData = getStateHolders(newSpec).Select(x => x.SCL()).ToList();
            }
            #endregion

            #region DOV Members
            /// <summary>
            /// Both directions run through applyStateFor, so each swaps the stored and current
            /// finish stock state.
            /// </summary>
            public override void LOO(object target)
            {
                applyStateFor(target, base.LOO);
            }

            public override void VOO(object target)
            {
                applyStateFor(target, base.VOO);
            }

            /// <summary>
            /// Runs the undo or redo action while keeping the finish stock state that was stored with this change.
            /// </summary>
            /// <param name="action">This can be Undo or Redo</param>
            public void IAAT(JKD config, object target, Action<object> action)
            {
                // Swaps states: the current finish stock is stored first, the action runs, and the
                // previously stored state is written back. Running the other direction later
                // therefore restores what is current now.
                PZU finStock = config.LJET;
                List<QUL> savedStateData = stateData;
                FinishStockType origFinishType = stockType;

                // The current state must be read before the action runs, because the action
                // changes LYHT and, through it, the stock type.
                readStateData(finStock);
                stockType = finStock.RGXT;

                action(target);

                // Restored after the action, which overrides the stock type that LYHT's setter
                // applied.
                finStock.RGXT = origFinishType;

                // Zip pairs holders with snapshots in the same order in which readStateData took
                // them.
                foreach ((HNV holder, QUL state) in getStateHolders(finStock).Zip(savedStateData, (holder, state) => (holder, state)))
                    holder.HFL(state);

                // Re-solved after restoring, as the finish stock getter also does.
                finStock.VTXT.ReSolve();
                finStock.ZCL();
            }

            private void applyStateFor(object target, Action<object> action)
            {
                // The config is the owner of the changed property.
                JKD config = HLQG<JKD>(target);
                IAAT(config, target, action);
            }

            /// <summary>
            /// The order here fixes the order of the snapshots, so reading and restoring must both
            /// use this method.
            /// </summary>
            private static IEnumerable<HNV> getStateHolders(PZU finishStock)
            {
                yield return finishStock.VTXT;
                yield return finishStock;
            }
            #endregion
        }
    }
}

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
using CALLEMEX.Gears.Rating.Cylindrical;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.Translation;
using CALLEMEX.UtilityGUI.Databases;

namespace CALLEMEX.Gears.Manufacturing.Cylindrical
{
    [Description("Cylindrical Gear Manufacturing Config")]
    public sealed class CylindricalManufacturingConfig : CylindricalGearManufacturingConfig, IDatabaseItemUser, ICallBackHandler, IUndoablePropertyProvider
    {
        #region Variables

        private PreGrindingFlankOptimisation phULeftFlankOptimisation;
        private PreGrindingFlankOptimisation phURightFlankOptimisation;
        private CylindricalGearCutter phURoughCutter;
        private CylindricalGearCutter phUFinishCutter;
        private ShapingProcessSimulations phURoughShapingProcessSimulation;
        private ShapingProcessSimulations phUFinishShapingProcessSimulation;
        private FormWheelGrindingProcessSimulations phUFormWheelGrindingProcessSimulation;

        [SerialisedField("RoughingMethod")]
        private CylindricalMftRoughingMethods phURoughingMethod;
        [SerialisedField("FinishingMethod")]
        private CylindricalMftFinishingMethods phUFinishingMethod;
        private CutterSimulation phURoughCutterSimulation;
        private CutterSimulation phUFinishCutterSimulation;

        [SerialisedField("RoughGearNormalPressureAngle")]
        private double phUDesignedPressureAngle = -1;

        private OverridableFinishStock _finishStockSpecification;
        [SerialisedField("MinimumFinishCutterGearRootClearanceFactor")]
        private double phUMinimumFinishCutterGearRootClearanceFactor = 0.25;

        private CylindricalGearManufacturingBlank phUGearBlank;

        private SharpeningProcessControlsSettings _roughProcessControlsSettings;

        private SharpeningProcessControlsSettings _finishProcessControlsSettings;

        private CylindricalGearShaverCalculations _shaverCalculations;
        private CylindricalManufacturingAnalysis _manufacturingAnalysis;
        private CylindricalManufacturingReport _manufacturingReport;

        [SerialisedField("NumberOfPointsForReportingMainProfileFinishStock")]
        private Overridable<int> phUNumberOfPointsForReportingMainProfileFinishStock = new Overridable<int> { Overridden = false };

        private FiniteCylindricalGearSpecification _roughGearSpecification;
        private RoughToothThicknessReporting _roughToothThicknessRequirements;
        #endregion

        #region Constructors
        public CylindricalManufacturingConfig(CylindricalGearDesign design, CylindricalSetManufacturingConfig setConfig)
            : base(design, setConfig)
        {
            // The initial finishing method is None when the design's mean finish stock equals
            // zero, and otherwise the first method available for the design.
            bool hasFinishStock = !MathFunctions.AreEqual(0d, OverridableBase<double>.GetValue(Design.FinishStockSpecification.Tolerance.MeanAverage));
            phURoughingMethod = CylindricalManufacturingMethods.AvailableRoughingMethods(Design).First();
            phUFinishingMethod = hasFinishStock
                ? CylindricalManufacturingMethods.AvailableFinishingMethods(Design).First()
                : CylindricalMftFinishingMethods.None;

            // Must run before the cutters are set, because the FinishingMethod getter and the
            // finish cutter depend on the finish stock specification.
            initialiseFinishStockSpecification();
            SetRoughCutter(RoughCutterDatabase.DefaultItem);
            if (phUFinishingMethod != CylindricalMftFinishingMethods.None)
                SetFinishCutter(FinishCutterDatabase.DefaultItem);

            GearBlank = new CylindricalGearManufacturingBlank(this);
            // Seeds the pressure angle used for the rough gear specification from the design; it
            // is then kept in step through onRoughGearSpecificationChanged.
            phUDesignedPressureAngle = design.NormalPressureAngle;

            RoughProcessControlsSettings = new SharpeningProcessControlsSettings(CylindricalManufacturingSettings.Instance.RoughProcessControlsSettings);
            FinishProcessControlsSettings = new SharpeningProcessControlsSettings(CylindricalManufacturingSettings.Instance.FinishProcessControlsSettings);

            initProcessSimulations();
            initOptimisationRequirements();
        }

        public CylindricalManufacturingConfig(XmlElement element, CylindricalGearDesign design, CylindricalSetManufacturingConfig setConfig)
            : base(design, setConfig)
        {
            ReadFromXmlElement(element);
        }

        #endregion

        #region Constants
        [CALLEMEX.Utility.Translation.ParameterDescription("Gear manufacturing method")]
        public static readonly TranslatableString1Parameter STR_CutterSimulationIsNotSupported = "Cutter simulation of {0} is not supported.";

        [CALLEMEX.Utility.Translation.ParameterDescription("Cutter Name", "Gear")]
        public static readonly TranslatableString2Parameters STR_RoughManufacturingProcessName = "Rough {0} for {1}";

        [CALLEMEX.Utility.Translation.ParameterDescription("Cutter Name", "Gear")]
        public static readonly TranslatableString2Parameters STR_FinishManufacturingProcessName = "Finish {0} for {1}";

        private static readonly TranslatableString0Parameters STR_RoughingMethodInvalid = "Selected roughing method is invalid. Please select a valid roughing method.";

        private static readonly TranslatableString0Parameters STR_FinishingMethodInvalid = "Selected finishing method is invalid. Please select a valid finishing method.";
        [CALLEMEX.Utility.Translation.ParameterDescription("Minimum Finish Stock at Reference Diameter",
            "Tooth Thickness Tolerance on Gear Design", "Rough Thickness Tolerance", "Finish Stock")]
        public static readonly TranslatableString4Parameters STR_FinishStockZero
            = "The minimum finish stock at the Reference Diameter is not greater than 0 (currently {0}). Check the Tooth Thickness Tolerance on the gear design (currently {1}) and the Rough Thickness Tolerance (currently {2}) or increase the Finish Stock (currently {3}).";

        #endregion

        #region Private Methods

        private void initOptimisationRequirements()
        {
            LeftFlankOptimisation = new PreGrindingFlankOptimisation(CylindricalFlanks.Left, this);
            RightFlankOptimisation = new PreGrindingFlankOptimisation(CylindricalFlanks.Right, this);

            if (!Design.HasCustomThicknessSpecification)
            {
                LeftFlankOptimisation.Reset();
                RightFlankOptimisation.Reset();
            }
        }

        public CylindricalGearBasicRack BasicRack
        {
            get { return Design.BasicRack; }
        }

        private void initProcessSimulations()
        {
            phURoughShapingProcessSimulation = new ShapingProcessSimulations(this);
            phUFinishShapingProcessSimulation = new ShapingProcessSimulations(this);
            phUFormWheelGrindingProcessSimulation = new FormWheelGrindingProcessSimulations(this);
        }

        public override void ReadFromXmlElement(XmlElement element)
        {
            // Serialised fields, including the roughing and finishing methods, are read by the
            // base call, so the code below can rely on them.
            base.ReadFromXmlElement(element);

            CylindricalGearDesign design = (CylindricalGearDesign)GearDesign;
            XmlReadContext context = XmlStream.GetReadContext(element.OwnerDocument);
            GearBlank = new CylindricalGearManufacturingBlank(this, element["CylindricalBlank"]);

            // The FinishStock attribute only appears in files written in the older layout, so it
            // also marks when old default cutter names need remapping.
            bool hasFinishStock = element.HasAttribute("FinishStock");

            UnitAndDecimalPlaceSettings uadp = new UnitAndDecimalPlaceSettings();

            OverridableFinishStock finishStock;
            XmlElement roughThicknessElement = element["RoughToothThickness"];
            // Current layout: the rough thickness is read first, because the finish stock reader
            // binds to it.
            if (roughThicknessElement != null)
            {
                roughToothThicknessRequirements = RoughToothThicknessReporting.Read(roughThicknessElement, design, uadp, CurrentCustomToothThicknessSpecification);

                finishStock = OverridableFinishStock.Read(element["FinishStockSpecification"], FinishedGearSpecification, _roughToothThicknessRequirements, FinishedGearSpecification.ThicknessSpecification, uadp);

                finishStock.RoughToothThickness.ReSolve();

                // Files from before the finish stock type existed take it from the finishing
                // method: None for no finishing, Toleranced otherwise.
                if (VersionHelper.IsOlderThan(context.FileVersion, FileVersions.FinishStockTypeIntroduced))
                    finishStock.FinishStockType = phUFinishingMethod == CylindricalMftFinishingMethods.None ? FinishStockType.None : FinishStockType.Toleranced;

                finishStockSpecification = finishStock;
            }
            else if (VersionHelper.IsOlderThan(context.FileVersion, FileVersions.RoughToothThicknessIntroduced))
            {
                double finishStockValue = OverridableBase<double>.GetValue(design.FinishStockSpecification.Tolerance.MeanAverage);
                if (hasFinishStock)
                    finishStockValue = XmlStream.ReadAttribute<double>(element, "FinishStock");
                else if (element.HasAttribute("NormalFinishStock"))
                    finishStockValue = XmlStream.ReadAttribute<double>(element, "NormalFinishStock");

                // The old upper limit is treated as symmetric, so the width is twice it; for
                // example an upper limit of 0.02 gives a tolerance width of 0.04.
                double toleranceWidth = XmlStream.ReadAttribute<double>(element, "ThicknessToleranceUpperLimit") * 2d;

                roughToothThicknessRequirements = RoughToothThicknessReporting.CreateDefault(design, uadp, CurrentCustomToothThicknessSpecification);
                finishStock = OverridableFinishStock.CreateDefault(FinishedGearSpecification, _roughToothThicknessRequirements, FinishedGearSpecification.ThicknessSpecification, uadp, true);

                if (phUFinishingMethod == CylindricalMftFinishingMethods.None)
                    finishStock.FinishStockType = FinishStockType.None;
                else
                {
                    // The converted values are stored as overridden so they are kept instead of
                    // being recalculated.
                    roughToothThicknessRequirements.Tolerance.ToleranceWidth = new Overridable<double>(toleranceWidth, true, null, null);
                    finishStock.Tolerance.MeanAverage = new Overridable<double>(finishStockValue, true, null, null);
                }

                finishStockSpecification = finishStock;
            }
            else
            {
                // Newer files with no RoughToothThickness element get a specification built from
                // the design, as for a new config.
                initialiseFinishStockSpecification();
            }

            string roughTool = XmlStream.ReadAttribute<string>(element, "RoughCutterName");

            // An empty name keeps whatever the RoughCutter getter falls back to, which is the
            // default item of the roughing database.
            if (roughTool.Length > 0)
            {
                // The database is chosen from the roughing method read earlier, so the cutter name
                // is looked up among cutters of the right type.
                CylindricalCutterDatabase roughCutterDatabase = CylindricalCutterDatabases.ForRoughing(RoughingMethod);

                if (hasFinishStock)
                    mapDefaultCutterKey(roughCutterDatabase, context);

                SetRoughCutter(roughCutterDatabase.Find(context, roughTool));
            }

            string finishTool = XmlStream.ReadAttribute<string>(element, "FinishCutterName");

            // The finish cutter is only looked up when the effective finishing method is not None;
            // with None, FinishCutterDatabase would throw.
            if (finishTool.Length > 0
                && FinishingMethod != CylindricalMftFinishingMethods.None)
            {
                CylindricalCutterDatabase finishCutterDatabase = CylindricalCutterDatabases.ForFinishing(FinishingMethod);

                if (hasFinishStock)
                    mapDefaultCutterKey(finishCutterDatabase, context);

                SetFinishCutter(finishCutterDatabase.Find(context, finishTool));
            }

            // Files without simulation elements get fresh simulations, so ProcessSimulations and
            // ClearCache always have something to work on.
            if (element["RoughShapingProcessSimulation"] == null)
                initProcessSimulations();
            else
            {
                phURoughShapingProcessSimulation = new ShapingProcessSimulations(this, element["RoughShapingProcessSimulation"]);
                phUFinishShapingProcessSimulation = new ShapingProcessSimulations(this, element["FinishShapingProcessSimulation"]);
                phUFormWheelGrindingProcessSimulation = new FormWheelGrindingProcessSimulations(this, element["FormWheelGrindingProcessSimulation"]);
            }

            if (element["LeftFlankPreGrindingOptimisation"] == null)
                initOptimisationRequirements();
            else
            {
                LeftFlankOptimisation = new PreGrindingFlankOptimisation(CylindricalFlanks.Left, this, element["LeftFlankPreGrindingOptimisation"]);
                RightFlankOptimisation = new PreGrindingFlankOptimisation(CylindricalFlanks.Right, this, element["RightFlankPreGrindingOptimisation"]);
            }

            // Files without process control settings get empty settings rather than copies of the
            // global ones used for a new config.
            if (element["RoughProcessControlsSettings"] == null)
            {
                RoughProcessControlsSettings = new SharpeningProcessControlsSettings();
                FinishProcessControlsSettings = new SharpeningProcessControlsSettings();
            }
        }

        /// <summary>
        /// Maps the generic "Default Cutter" key to the database's own default item name, but only
        /// while nothing else has mapped that key.
        /// </summary>
        private static void mapDefaultCutterKey(CylindricalCutterDatabase database, XmlReadContext context)
        {
            CutterDatabaseKey defaultCutterKey = new CutterDatabaseKey("Default Cutter");
            CutterDatabaseKey replacementKey = new CutterDatabaseKey(database.DefaultItemName);
            if (CutterDatabaseKey.AreEqual(context.GetKeyMapping<CutterDatabaseKey>(database, defaultCutterKey), defaultCutterKey))
                context.SetKeyMapping(database, defaultCutterKey, replacementKey);
        }

        /// <summary>
        /// Writes the cutter names and child objects; the serialised fields are written by the base
        /// call.
        /// </summary>
        protected override void writeToXmlElement(XmlElement element)
        {
            base.writeToXmlElement(element);

            XmlStream.Write(element, "RoughCutterName", RoughCutter.Name);

            // No finish cutter name is written when finishing is None, since FinishCutter is then
            // null.
            if (FinishingMethod != CylindricalMftFinishingMethods.None)
            {
                XmlStream.Write(element, "FinishCutterName", FinishCutter.Name);
            }

            GearBlank.Write(element, "CylindricalBlank");

            RoughToothThicknessReporting roughThickness = roughToothThicknessRequirements;
            if (roughThickness != null)
                XmlSerialisation.Write(roughThickness, element, "RoughToothThickness", null, false, false);

            OverridableFinishStock finishStock = finishStockSpecification;
            if (finishStock != null)
                XmlSerialisation.Write(finishStock, element, "FinishStockSpecification", null, false, false);

            phURoughShapingProcessSimulation.Write(element, "RoughShapingProcessSimulation");
            phUFinishShapingProcessSimulation.Write(element, "FinishShapingProcessSimulation");
            phUFormWheelGrindingProcessSimulation.Write(element, "FormWheelGrindingProcessSimulation");

            LeftFlankOptimisation.Write(element, "LeftFlankPreGrindingOptimisation");
            RightFlankOptimisation.Write(element, "RightFlankPreGrindingOptimisation");
        }

        #endregion

        #region Manufacturing Methods

        /// <summary>
        /// Hides the base property with the cylindrical set config type; the cast assumes the base
        /// holds that type.
        /// </summary>
        public new CylindricalSetManufacturingConfig SetConfig
        {
            get { return (CylindricalSetManufacturingConfig)base.SetConfig; }
        }

        [ReportableProperty("Roughing Method")]
        public EnumWithSelectedValue<CylindricalMftRoughingMethods> RoughingMethodSelection
        {
            get { return new EnumWithSelectedValue<CylindricalMftRoughingMethods>(RoughingMethod, availableRoughingMethods); }
            set { RoughingMethod = value.SelectedItem; }
        }

        public CylindricalMftRoughingMethods RoughingMethod
        {
            get { return phURoughingMethod; }
            set
            {
                if (phURoughingMethod == value)
                    return;
                phURoughingMethod = value;
                Invalidate();
            }
        }

        [ReportableProperty("Finishing Method")]
        [PropertyWithSideEffects]
        [SideEffectNote("The selection could effect FinishStockSpecification.FinishStockType which is also a PropertyWithSideEffects.")]
        public EnumWithSelectedValue<CylindricalMftFinishingMethods> FinishingMethodSelection
        {
            get { return new EnumWithSelectedValue<CylindricalMftFinishingMethods>(FinishingMethod, availableFinishingMethods); }
            set { FinishingMethod = value.SelectedItem; }
        }

        public CylindricalMftFinishingMethods FinishingMethod
        {
            get
            {
                // A finish stock type of None overrides the stored method, so the effective method
                // can be None even when phUFinishingMethod is not.
                if (FinishStockSpecification.FinishStockType == FinishStockType.None)
                    return CylindricalMftFinishingMethods.None;
                // A stored None with a non-None stock type falls back to the first available
                // method other than None; this throws if None is the only method available.
                if (phUFinishingMethod == CylindricalMftFinishingMethods.None)
                    return availableFinishingMethods.Without(CylindricalMftFinishingMethods.None).First();
                return phUFinishingMethod;
            }
            set
            {
                // The comparison uses the effective getter value, so setting the value already
                // reported is a no-op even if the stored field differs.
                if (FinishingMethod == value)
                    return;
                phUFinishingMethod = value;
                // The stock type follows the new stored method: None forces the stock type to
                // None, and any other method turns a None stock type into Toleranced.
                applyFinishStockSpecification(FinishStockSpecification);
                Invalidate();
            }
        }

        private IEnumerable<CylindricalMftRoughingMethods> availableRoughingMethods
        {
            get { return CylindricalManufacturingMethods.AvailableRoughingMethods(RoughGearSpecification); }
        }

        private IEnumerable<CylindricalMftFinishingMethods> availableFinishingMethods
        {
            get { return CylindricalManufacturingMethods.AvailableFinishingMethods(Design); }
        }

        /// <summary>
        /// The roughing method can become unavailable once the rough gear specification changes; a
        /// simulation exists only while it is still available.
        /// </summary>
        public bool HasRoughingCutterSimulation
        {
            get { return availableRoughingMethods.Contains(RoughingMethod); }
        }

        public bool HasRoughShapingProcessSimulation
        {
            get { return RoughingMethod == CylindricalMftRoughingMethods.Shaping && Licence.IsLicensed(LicenceFeature.ShapingProcessSimulation); }
        }

        public static IEnumerable<CylindricalMftFinishingMethods> FinishingMethodsWithoutCutterSimulation
        {
            get { yield return CylindricalMftFinishingMethods.None; }
        }

        /// <summary>
        /// There is no finish simulation without a rough one, and None never has one.
        /// </summary>
        public bool HasFinishingCutterSimulation
        {
            get
            {
                if (!HasRoughingCutterSimulation)
                    return false;
                return availableFinishingMethods.Contains(FinishingMethod)
                    && !FinishingMethodsWithoutCutterSimulation.Contains(FinishingMethod);
            }
        }

        /// <summary>
        /// Editable only when both the roughing and finishing methods allow editing.
        /// </summary>
        public bool HasEditableCutterSimulations
        {
            get { return RoughingMethodCapabilities.HasEditableSimulation(RoughingMethod) && FinishingMethodCapabilities.HasEditableSimulation(FinishingMethod); }
        }

        public bool HasFinishingProcessSimulation
        {
            get
            {
                CylindricalMftFinishingMethods finishingMethod = FinishingMethod;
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

        public bool IsFinishedByGrinding
        {
            get
            {
                return FinishingMethod == CylindricalMftFinishingMethods.WormGrinding
                    || FinishingMethod == CylindricalMftFinishingMethods.FormWheelGrinding;
            }
        }

        #endregion

        #region Cutters

        public CylindricalGearCutter GetCutter(bool rough)
        {
            if (!rough)
                return FinishCutter;
            return RoughCutter;
        }

        [ExpandableProperty("Rough Cutter")]
        [Browsable(false)]
        public CylindricalGearCutter RoughCutter
        {
            get
            {
                // A stored cutter whose type does not fit the current roughing method is ignored
                // and the method's default is returned; the field keeps the stored cutter.
                if (phURoughCutter == null || phURoughCutter.GetType() != CylindricalCutterDatabases.ForRoughing(RoughingMethod).ItemType)
                    return CylindricalCutterDatabases.ForRoughing(RoughingMethod).DefaultItem;
                return phURoughCutter;
            }
            set
            {
                // Reference comparison against the field, not the getter, so setting the fallback
                // default still stores it.
                if (phURoughCutter != value)
                {
                    SetRoughCutter(value);
                    // Changing a cutter means cached results are stale, hence the same handler
                    // that cutter events use.
                    onCutterChanged(this, new EventArgs());
                }
            }
        }

        /// <summary>
        /// Moves the change subscription from the old cutter to the new one without invalidating;
        /// used during construction and loading.
        /// </summary>
        public void SetRoughCutter(CylindricalGearCutter cutter)
        {
            phURoughCutter?.Unsubscribe(this, new EventHandler(onCutterChanged));
            phURoughCutter = cutter;
            phURoughCutter?.Subscribe(this, new EventHandler(onCutterChanged));
        }

        /// <summary>
        /// The Rough and Finish accessors fall back to a database default when the cutter is of
        /// another type, so they never return null, even though the default is not the cutter in
        /// use.
        /// </summary>
        public CylindricalGearShaper RoughShaper
        {
            get { return RoughCutter as CylindricalGearShaper ?? ShaperDatabase.Instance.DefaultItem; }
            set { RoughCutter = value; }
        }

        public CylindricalGearHob RoughHob
        {
            get { return RoughCutter as CylindricalGearHob ?? HobDatabase.Instance.DefaultItem; }
            set { RoughCutter = value; }
        }

        [ReportableProperty("Rough Cutter Database Selector", Shorthand = "Rough Cutter")]
        public DatabaseWithSelectedItem RoughCutterDatabaseSelector
        {
            get { return new DatabaseWithSelectedItem(RoughCutterDatabase, RoughCutter); }
            set { RoughCutter = (CylindricalGearCutter)value.SelectedItem; }
        }

        [Browsable(false)]
        [ExpandableProperty("Finish Cutter")]
        public CylindricalGearCutter FinishCutter
        {
            get
            {
                // Returns null when there is no finishing, so callers must check FinishingMethod
                // first.
                if (FinishingMethod == CylindricalMftFinishingMethods.None)
                    return null;
                if (phUFinishCutter == null || phUFinishCutter.GetType() != CylindricalCutterDatabases.ForFinishing(FinishingMethod).ItemType)
                    return CylindricalCutterDatabases.ForFinishing(FinishingMethod).DefaultItem;
                return phUFinishCutter;
            }
            set
            {
                if (phUFinishCutter == value)
                    return;
                SetFinishCutter(value);
                onCutterChanged(this, new EventArgs());
            }
        }

        public void SetFinishCutter(CylindricalGearCutter cutter)
        {
            phUFinishCutter?.Unsubscribe(this, new EventHandler(onCutterChanged));
            phUFinishCutter = cutter;
            phUFinishCutter?.Subscribe(this, new EventHandler(onCutterChanged));
        }

        public CylindricalGearShaper FinishShaper
        {
            get { return FinishCutter as CylindricalGearShaper ?? ShaperDatabase.Instance.DefaultItem; }
            set { FinishCutter = value; }
        }

        public CylindricalGearHob FinishHob
        {
            get { return FinishCutter as CylindricalGearHob ?? HobDatabase.Instance.DefaultItem; }
            set { FinishCutter = value; }
        }

        /// <summary>
        /// All three simulations are built together, so a null rough shaping simulation means none
        /// have been built yet.
        /// </summary>
        public List<GearProcessSimulation> ProcessSimulations
        {
            get
            {
                if (phURoughShapingProcessSimulation == null)
                    return new List<GearProcessSimulation>();
                return new List<GearProcessSimulation>
                {
                    phURoughShapingProcessSimulation,
                    phUFinishShapingProcessSimulation,
                    phUFormWheelGrindingProcessSimulation
                };
            }
        }

        private void onCutterChanged(object sender, EventArgs e)
        {
            Invalidate();
        }

        public CylindricalGearWormGrinder FinishWormGrinder
        {
            get { return FinishCutter as CylindricalGearWormGrinder ?? WormGrinderDatabase.Instance.DefaultItem; }
            set { FinishCutter = value; }
        }

        public CylindricalGearFormWheel FinishFormWheel
        {
            get { return FinishCutter as CylindricalGearFormWheel ?? FormWheelDatabase.Instance.DefaultItem; }
            set { FinishCutter = value; }
        }

        public CylindricalGearPlungeShaver FinishPlungeShaver
        {
            get { return FinishCutter as CylindricalGearPlungeShaver ?? PlungeShaverDatabase.Instance.DefaultItem; }
            set { FinishCutter = value; }
        }

        public CylindricalGearShaver FinishShaver
        {
            get { return FinishCutter as CylindricalGearShaver ?? ShaverDatabase.Instance.DefaultItem; }
            set { FinishCutter = value; }
        }

        [ReportableProperty("Finish Cutter Database Selector", Shorthand = "Finish Cutter")]
        public DatabaseWithSelectedItem FinishCutterDatabaseSelector
        {
            get { return new DatabaseWithSelectedItem(FinishCutterDatabase, FinishCutter); }
            set { FinishCutter = (CylindricalGearCutter)value.SelectedItem; }
        }

        /// <summary>
        /// Throws for None; only call this while a finishing method is selected.
        /// </summary>
        public CylindricalCutterDatabase FinishCutterDatabase
        {
            get
            {
                switch (FinishingMethod)
                {
                    case CylindricalMftFinishingMethods.Hobbing:
                        return HobDatabase.Instance;
                    case CylindricalMftFinishingMethods.Shaping:
                        return ShaperDatabase.Instance;
                    case CylindricalMftFinishingMethods.Shaving:
                        return ShaverDatabase.Instance;
                    case CylindricalMftFinishingMethods.FormWheelGrinding:
                        return FormWheelDatabase.Instance;
                    case CylindricalMftFinishingMethods.WormGrinding:
                        return WormGrinderDatabase.Instance;
                    case CylindricalMftFinishingMethods.PlungeShaving:
                        return PlungeShaverDatabase.Instance;
                    default:
                        throw EnumHelper.UnexpectedValueException(FinishingMethod);
                }
            }
        }

        public CylindricalCutterDatabase RoughCutterDatabase
        {
            get
            {
                switch (RoughingMethod)
                {
                    case CylindricalMftRoughingMethods.Hobbing:
                        return HobDatabase.Instance;
                    case CylindricalMftRoughingMethods.Shaping:
                        return ShaperDatabase.Instance;
                    default:
                        throw EnumHelper.UnexpectedValueException(RoughingMethod);
                }
            }
        }

        #endregion

        #region Finish Stock

        /// <summary>
        /// Zero when there is no finish stock, so rough cutter limits then add nothing for it.
        /// </summary>
        private double finishStockMeanValue
        {
            get
            {
                if (!HasFinishStock)
                    return 0d;
                return OverridableBase<double>.GetValue(FinishStockSpecification.Tolerance.MeanAverage);
            }
        }

        public bool HasFinishStock
        {
            get { return Cache.GetOrCreate("HasFinishStock", new Func<bool>(calculateHasFinishStock)); }
        }

        [Browsable(false)]
        [ExpandableProperty("Finish Stock Specification", Promotable = true)]
        public OverridableFinishStock FinishStockSpecification
        {
            // Cached so that the rough thickness is re-solved only once per invalidation.
            get { return Cache.GetOrCreate("FinishStockSpecification", new Func<OverridableFinishStock>(resolveFinishStockSpecification)); }
        }

        #endregion

        #region Process Simulations

        [ExpandableProperty("Rough Cutter Simulation")]
        [Browsable(false)]
        public CutterSimulation RoughCutterSimulation
        {
            // Built lazily and kept until ClearCache; the type of simulation depends on the
            // roughing method at the time it is built.
            get
            {
                if (!HasRoughingCutterSimulation)
                    return null;

                if (phURoughCutterSimulation == null)
                {
                    if (RoughingMethod == CylindricalMftRoughingMethods.Hobbing)
                        phURoughCutterSimulation = RoughCutterSimulationFactory.Create<CutterHobbingSimulation>(Design, RoughHob, this, RoughGearSpecification);
                    else
                        phURoughCutterSimulation = RoughCutterSimulationFactory.Create<CutterShapingSimulation>(Design, RoughShaper, this, RoughGearSpecification);
                }

                return phURoughCutterSimulation;
            }
        }

        [ExpandableProperty("Rough Process Simulation")]
        public GearProcessSimulation RoughShapingProcessSimulation
        {
            get { return phURoughShapingProcessSimulation; }
        }

        /// <summary>
        /// Uses the finish simulation only when both it and the rough one are valid; otherwise the
        /// rough one.
        /// </summary>
        public CutterSimulation MostDetailedCutterSimulation
        {
            get { return Cache.GetOrCreate("MostDetailedCutterSimulation", new Func<CutterSimulation>(calculateMostDetailedCutterSimulation)); }
        }

        [ExpandableProperty("Finish Cutter Simulation")]
        [Browsable(false)]
        public CutterSimulation FinishCutterSimulation
        {
            get
            {
                if (!HasFinishingCutterSimulation)
                    return null;

                // Methods not listed in the switch leave the field null, so this can still return
                // null.
                if (phUFinishCutterSimulation == null)
                {
                    switch (FinishingMethod)
                    {
                        case CylindricalMftFinishingMethods.Hobbing:
                            phUFinishCutterSimulation = FinishCutterSimulationFactory.Create<CutterHobbingSimulation>(Design, FinishHob, this, FinishedGearSpecification);
                            break;
                        case CylindricalMftFinishingMethods.Shaping:
                            phUFinishCutterSimulation = FinishCutterSimulationFactory.Create<CutterShapingSimulation>(Design, FinishShaper, this, FinishedGearSpecification);
                            break;
                        case CylindricalMftFinishingMethods.Shaving:
                            phUFinishCutterSimulation = FinishCutterSimulationFactory.Create<CutterShaverSimulation>(Design, FinishShaver, this, FinishedGearSpecification);
                            break;
                        case CylindricalMftFinishingMethods.FormWheelGrinding:
                            phUFinishCutterSimulation = FinishCutterSimulationFactory.Create<CutterFormWheelGrindingSimulation>(Design, FinishFormWheel, this, FinishedGearSpecification);
                            break;
                        case CylindricalMftFinishingMethods.PlungeShaving:
                            phUFinishCutterSimulation = FinishCutterSimulationFactory.Create<CutterShaverSimulation>(Design, FinishPlungeShaver, this, FinishedGearSpecification);
                            break;
                        case CylindricalMftFinishingMethods.WormGrinding:
                            phUFinishCutterSimulation = FinishCutterSimulationFactory.Create<CutterWormGrindingSimulation>(Design, FinishWormGrinder, this, FinishedGearSpecification);
                            break;
                    }
                }

                return phUFinishCutterSimulation;
            }
        }

        [ExpandableProperty("Finish Process Simulation")]
        public GearProcessSimulation FinishProcessSimulation
        {
            get
            {
                if (!HasFinishingProcessSimulation)
                    return null;

                switch (FinishingMethod)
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
        /// Properties that do not apply in the current state are reported as invalid.
        /// </summary>
        protected override IEnumerable<Expression<ValueGetter>> invalidReportableProperties
        {
            get
            {
                foreach (Expression<ValueGetter> prop in base.invalidReportableProperties)
                    yield return prop;

                if (Design.HasCustomThicknessSpecification)
                    yield return () => Design;

                if (FinishingMethod == CylindricalMftFinishingMethods.None)
                {
                    yield return () => FinishCutter;
                    yield return () => FinishCutterDatabaseSelector;
                    yield return () => NumberOfPointsForReportingMainProfileFinishStock;
                    yield return () => RoughGearSpecification;
                    yield return () => CreateFinishCutterButton;
                }

                if (!HasFinishingProcessSimulation)
                    yield return () => FinishProcessSimulation;

                if (!HasFinishingCutterSimulation)
                    yield return () => FinishCutterSimulation;

                if (!HasRoughingCutterSimulation)
                    yield return () => RoughCutterSimulation;

                if (!HasRoughShapingProcessSimulation)
                    yield return () => RoughShapingProcessSimulation;

                // The root clearance factor is only used for form wheel grinding.
                if (FinishingMethod != CylindricalMftFinishingMethods.FormWheelGrinding)
                    yield return () => MinimumFinishCutterGearRootClearanceFactor;
            }
        }

        protected override IEnumerable<Expression<ValueGetter>> readOnlyProperties
        {
            get
            {
                foreach (Expression<ValueGetter> prop in base.readOnlyProperties)
                    yield return prop;

                if (!HasEditableCutterSimulations)
                    yield return () => FinishCutterSimulation;

                if (!RoughingMethodCapabilities.HasEditableSimulation(RoughingMethod))
                    yield return () => RoughCutterSimulation;

                // A finished specification linked to the design is edited through the design.
                if (FinishedGearSpecification.ThicknessSpecification.IsLinkedToDesign)
                    yield return () => FinishedGearSpecification;

                // Cutters are not designed here for internal gears.
                if (Design.IsInternal)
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

        protected override void updateStatus(HAL status)
        {
            // A finish stock issue stops further checks, so cutter problems are not reported on
            // top of it.
            if (FinishingMethod != CylindricalMftFinishingMethods.None && !reportFinishStockStatus(status))
                return;

            status.Add(RoughCutter.Status);

            if (HasRoughingCutterSimulation)
                status.Add(RoughCutterSimulation.Status);
            else
            {
                WXL warning = status.AddWarning(STR_RoughingMethodInvalid);
                warning.SideEffectCollector = roughingMethodSideEffects;
            }

            if (FinishingMethod != CylindricalMftFinishingMethods.None)
                status.Add(FinishCutter.Status);

            if (HasFinishingCutterSimulation)
            {
                status.Add(FinishCutterSimulation.Status);
                return;
            }

            // Holds methods that are listed as lacking a cutter simulation, other than None; today
            // that list holds only None, so this branch cannot be reached.
            if (FinishingMethodsWithoutCutterSimulation.Without(CylindricalMftFinishingMethods.None).Contains(FinishingMethod))
            {
                status.AddWarning(STR_CutterSimulationIsNotSupported, EnumHelper.GetDisplayName(FinishingMethod));
                return;
            }

            if (FinishingMethod != CylindricalMftFinishingMethods.None)
            {
                WXL warning = status.AddWarning(STR_FinishingMethodInvalid);
                warning.SideEffectCollector = finishingMethodSideEffects;
            }
        }

        public override IEnumerable<HHV> RelatedStatusOwners
        {
            get
            {
                foreach (HHV owner in base.RelatedStatusOwners)
                    yield return owner;

                yield return GearDesign;

                // Only shaving configs report shaver results, and only once the calculations have
                // been created, so reading status never creates them.
                if (_shaverCalculations != null && ShaverCalculations.HasShaverSimulation && FinishingMethod == CylindricalMftFinishingMethods.Shaving)
                    yield return ShaverCalculations.ShaverSimulation;

                if (_shaverCalculations != null && ShaverCalculations.HasShaverRedressing && FinishingMethod == CylindricalMftFinishingMethods.Shaving)
                    yield return ShaverCalculations.ShaverRedressing;

                if (_manufacturingAnalysis != null)
                    yield return _manufacturingAnalysis;

                if (HasRoughShapingProcessSimulation)
                    yield return RoughShapingProcessSimulation;

                if (HasFinishingProcessSimulation)
                    yield return FinishProcessSimulation;
            }
        }

        private bool reportFinishStockStatus(HAL status)
        {
            return PXL.P(this, x => x.FinishStockSpecification)
                .Bind(spec => new Func<IStatusCollector, bool>(spec.ReportIssues))
                .Invoke(status);
        }

        #endregion

        #region Database Items

        public string FullName
        {
            get { return Name + " in Cylindrical Gear Manufacturing Configuration '" + SetConfig.Name + "'"; }
        }

        /// <summary>
        /// The first matching typed accessor wins; since those accessors return defaults, oldItem
        /// may match a default the config does not actually use.
        /// </summary>
        public void ReplaceItem(object oldItem, object newItem)
        {
            if (oldItem == RoughHob)
            {
                RoughHob = (CylindricalGearHob)newItem;
                return;
            }
            if (oldItem == RoughShaper)
            {
                RoughShaper = (CylindricalGearShaper)newItem;
                return;
            }
            if (oldItem == FinishHob)
            {
                FinishHob = (CylindricalGearHob)newItem;
                return;
            }
            if (oldItem == FinishShaper)
            {
                FinishShaper = (CylindricalGearShaper)newItem;
                return;
            }
            if (oldItem == FinishWormGrinder)
            {
                FinishWormGrinder = (CylindricalGearWormGrinder)newItem;
                return;
            }
            if (oldItem == FinishFormWheel)
            {
                FinishFormWheel = (CylindricalGearFormWheel)newItem;
                return;
            }
            if (oldItem == FinishShaver)
            {
                FinishShaver = (CylindricalGearShaver)newItem;
                return;
            }
            if (DeveloperSettings.ThrowOnInternalErrors)
                throw new ArgumentException("Unknown database item");
        }

        /// <summary>
        /// Includes each typed accessor's fallback default as well as the cutters in use.
        /// </summary>
        public override IEnumerable<IDatabaseItem> UsedDatabaseItems()
        {
            foreach (IDatabaseItem item in base.UsedDatabaseItems())
                yield return item;

            yield return RoughHob;
            yield return RoughShaper;
            yield return FinishHob;
            yield return FinishShaper;
            yield return FinishWormGrinder;
            yield return FinishFormWheel;
            yield return FinishShaver;
        }

        public override void Dispose()
        {
            base.Dispose();
            _shaverCalculations = null;
            _manufacturingAnalysis = null;
            // Going through the setters releases the cutter subscriptions; this fires one last
            // invalidation.
            RoughCutter = null;
            FinishCutter = null;
        }

        #endregion

        #region Pre-Grinding Optimisation

        /// <summary>
        /// Calculates straight away in design mode, without progress reporting.
        /// </summary>
        public FilletOptimisation CreateFilletOptimisation(FilletOptimisationMethods method = FilletOptimisationMethods.WorstISO)
        {
            FilletOptimisation optimisation = new FilletOptimisation(this);
            optimisation.Method = method;
            optimisation.UseDesignMode = true;
            optimisation.Calculate(TaskProgress.NullTaskProgress);
            return optimisation;
        }

        public PreGrindingFlankOptimisation LeftFlankOptimisation
        {
            get { return phULeftFlankOptimisation; }
            set { phULeftFlankOptimisation = value; }
        }

        public PreGrindingFlankOptimisation RightFlankOptimisation
        {
            get { return phURightFlankOptimisation; }
            set { phURightFlankOptimisation = value; }
        }

        #endregion

        #region Cutter Design

        /// <summary>
        /// Builds the gear a cutter is designed for, from the chosen rough or finished
        /// specification at the tolerance limit set by the settings.
        /// </summary>
        public CylindricalGearDesignParameters GetGearForCutterDesign(bool rough, CutterDesignSettings settings)
        {
            CutterDesignRequirements requirements = settings.GetRequirements(rough);
            FiniteCylindricalGearSpecification specification = rough ? RoughGearSpecification : FinishedGearSpecification;
            TolerancedMetalMeasurements measurement = settings.GetMetalMeasurement(rough);
            // Uses the tolerance limit that matches the chosen metal measurement, so the cutter is
            // designed at that thickness.
            double thickness = OverridableBase<double>.GetValue(specification.ThicknessSpecification.Tolerance[MetalMeasurementExtensions.ToToleranceLimit(measurement)]);
            EditableGearDesignParameters gear = new EditableGearDesignParameters(Design)
            {
                NormalPressureAngle = specification.NormalPressureAngle,
                NormalThickness = thickness
            };

            // Finish cutters are designed on the rough simulated teeth when that simulation has no
            // error, widening root and tip to the largest simulated values.
            if (!rough && !StatusHelper.HasError(RoughCutterSimulation))
            {
                SimulatedTooth minimumThicknessTooth = RoughCutterSimulation.MinimumThicknessTooth;
                SimulatedTooth maximumThicknessTooth = RoughCutterSimulation.MaximumThicknessTooth;
                gear.RootDiameter = MathFunctions.Max(new double[] { gear.RootDiameter, minimumThicknessTooth.RootDiameter, maximumThicknessTooth.RootDiameter });
                gear.TipDiameter = MathFunctions.Max(new double[] { gear.TipDiameter, minimumThicknessTooth.TipDiameter, maximumThicknessTooth.TipDiameter });
            }

            // Cutter root line: gear root plus module times clearance factor, for example 90 + 3 ×
            // 0.25 = 90.75 mm.
            double cutterRootDiameter = gear.RootDiameter + gear.NormalModule * requirements.RootClearanceFactor;
            bool isGenerating = rough && RoughingMethod == CylindricalMftRoughingMethods.Hobbing
                || !rough && FinishingMethod == CylindricalMftFinishingMethods.Hobbing;
            // A normal thickness above π times the module, more than a full pitch, cannot be cut
            // at the design pressure angle.
            bool needsNewPressureAngle = gear.NormalThickness > MathFunctions.Pi * gear.NormalModule;
            double profileShift = GearGeometryCalculations.ProfileShiftFromThickness(gear, gear.NormalThickness);
            double referenceDiameter = GearGeometryCalculations.ReferenceDiameter(gear);

            if (isGenerating)
            {
                // For hobbing, a new angle is needed when the tip plus clearance is at or below
                // the reference diameter, or the cutter root is at or above it.
                needsNewPressureAngle |= gear.TipDiameter + 2d * requirements.TipClearanceFactor * gear.NormalModule <= referenceDiameter
                    || cutterRootDiameter >= referenceDiameter;
            }
            else
            {
                // Root addendum coefficient of the cutter in modules: for example a cutter root 4
                // mm below a reference of 100 mm with module 2 and profile shift 0.1 gives 4 / 4 +
                // 0.1 = 1.1.
                double rootCoefficient = -(cutterRootDiameter - referenceDiameter) / (2d * gear.NormalModule) + profileShift;
                needsNewPressureAngle |= 0.5 * (gear.TipDiameter - referenceDiameter) / gear.NormalModule - profileShift + requirements.TipClearanceFactor < 0d
                    || rootCoefficient < 0d;
            }

            if (needsNewPressureAngle)
            {
                // Target band for the pressure reference diameter between the shifted root and
                // tip; for hobbing it is replaced by the plain tip to cutter root range.
                DoubleRange targetRange = DoubleRange.CreateRangeExplicit(
                    cutterRootDiameter - 2d * gear.NormalModule * profileShift,
                    gear.TipDiameter - 2d * gear.NormalModule * (profileShift + requirements.TipClearanceFactor));
                if (isGenerating)
                    targetRange = new DoubleRange(gear.TipDiameter, cutterRootDiameter);

                DoubleRange thicknessRange = 2d * GearGeometryCalculations.DiameterRangeForThickness(gear, gear.NormalThickness);
                // The midpoint of the overlap of the two ranges picks the diameter whose local
                // pressure angle is used; the overlap must not be empty.
                double diameter = GearGeometryCalculations.DiameterScale(gear) * Math.Abs(thicknessRange.IntersectionExact(targetRange).Middle);
                double transversePressureAngle = GearGeometryCalculations.TransversePressureAngleAtDiameter(gear, diameter);
                double helixAngle = GearGeometryCalculations.HelixAngleAtDiameter(gear, diameter);
                // Converts the transverse angle to a normal one: tan αn = tan αt · cos β.
                double normalPressureAngle = Math.Atan(Math.Tan(transversePressureAngle) * Math.Cos(helixAngle));
                return CylindricalManufacturingMethods.WithNormalPressureAngle(gear, normalPressureAngle);
            }

            return gear;
        }

        public bool CreateCutter(bool rough, string name, CutterDesignSettings settings = null)
        {
            // A design with errors gives no cutter, without trying.
            if (Design.HasErrors())
                return false;

            CutterDesignSettings designSettings = settings ?? CylindricalManufacturingSettings.Instance.GetCutterDesignSettings(rough);
            CylindricalGearDesignParameters gear = GetGearForCutterDesign(rough, designSettings);
            return CreateCutter(rough, name, gear, designSettings);
        }

        public bool CreateCutter(bool rough, string name, CylindricalGearDesignParameters gear, CutterDesignSettings settings)
        {
            CutterDesignRequirements requirements = settings.GetRequirements(rough);
            if (!CanCreateCutter(rough, gear, requirements))
                return false;

            CylindricalGearCutter cutter = createEmptyCutter(rough);
            // For internal gears the reference dimension comes from the mating pinion's rough
            // cutter.
            double referenceDimension = Design.IsInternal
                ? Design.MatingPinion.ManufacturingConfig.RoughCutter.ReferenceDimension
                : Design.RoughCutterSpecification.Cutter.ReferenceDimension;
            // Rough cutters leave room for the allowance plus the mean finish stock; finish
            // cutters leave none.
            double stock = rough ? Design.Allowance + finishStockMeanValue : 0d;
            CutterDesignLimits limits = new CutterDesignLimits(referenceDimension, stock);

            FinishCutterClearance clearance = null;
            // External rough cutters are checked against the finish cutter's meshing diameter when
            // the design has a finish cutter.
            if (rough && !Design.IsInternal && Design.HasFinishCutterSpecification)
                clearance = FinishCutterClearance.Create(GetGearForCutterDesign(false, settings), Design.FinishCutterSpecification.Cutter.MeshingDiameter, ((IHelicalGear)gear).OutsideDiameter);

            SharpeningProcessControlsSettings processControls = rough ? RoughProcessControlsSettings : FinishProcessControlsSettings;
            cutter.DesignFor(gear, requirements, limits, processControls, clearance);
            // A cutter with an error is neither added to the database nor selected.
            if (cutter.Status.HasError)
                return false;

            CylindricalCutterDatabase database = rough
                ? CylindricalCutterDatabases.ForRoughing(RoughingMethod)
                : CylindricalCutterDatabases.ForFinishing(FinishingMethod);
            // The database is locked because cutters may be added to it from other configs at the
            // same time.
            lock (database)
            {
                database.Add(name, cutter);
            }

            if (rough)
                RoughCutter = cutter;
            else
                FinishCutter = cutter;

            return true;
        }

        private CylindricalGearCutter createEmptyCutter(bool rough)
        {
            if (rough)
            {
                switch (RoughingMethod)
                {
                    case CylindricalMftRoughingMethods.Hobbing:
                        return CylindricalCutterFactory.Create<CylindricalGearHob>();
                    case CylindricalMftRoughingMethods.Shaping:
                        return CylindricalCutterFactory.Create<CylindricalGearShaper>();
                }
            }

            switch (FinishingMethod)
            {
                case CylindricalMftFinishingMethods.Hobbing:
                    return CylindricalCutterFactory.Create<CylindricalGearHob>();
                case CylindricalMftFinishingMethods.Shaping:
                    return CylindricalCutterFactory.Create<CylindricalGearShaper>();
                case CylindricalMftFinishingMethods.Shaving:
                    return CylindricalCutterFactory.Create<CylindricalGearShaver>();
                case CylindricalMftFinishingMethods.FormWheelGrinding:
                    return CylindricalCutterFactory.Create<CylindricalGearFormWheel>();
                // No finishing gives a null cutter; CreateCutter would then fail on it.
                case CylindricalMftFinishingMethods.None:
                    return null;
                case CylindricalMftFinishingMethods.WormGrinding:
                    return CylindricalCutterFactory.Create<CylindricalGearWormGrinder>();
                case CylindricalMftFinishingMethods.PlungeShaving:
                    return CylindricalCutterFactory.Create<CylindricalGearPlungeShaver>();
                default:
                    throw new NotSupportedException("Roughing/Finishing Method not supported.");
            }
        }

        [ReportableProperty("Create New Rough Cutter Compatible with Gear in Design Mode")]
        public ActionButton CreateRoughCutterButton
        {
            get { return new ActionButton(new Action(createRoughCutter), "Create"); }
        }

        [ReportableProperty("Create New Finish Cutter Compatible with Gear in Design Mode")]
        public ActionButton CreateFinishCutterButton
        {
            get { return new ActionButton(new Action(createFinishCutter), "Create"); }
        }

        public bool CreateCutter(bool rough)
        {
            // Uses the current cutter's default name as the new name; with finishing None,
            // FinishCutter is null and this throws.
            return CreateCutter(rough, (rough ? RoughCutter.DefaultName : FinishCutter.DefaultName).ToString(), (CutterDesignSettings)null);
        }

        internal bool CanCreateCutter(bool rough, CylindricalGearDesignParameters gear, CutterDesignRequirements requirements)
        {
            if (MathFunctions.IsUndefined(gear.NormalModule)
                || MathFunctions.IsUndefined(gear.NormalPressureAngle)
                || MathFunctions.IsUndefined(GearGeometryCalculations.BaseHelixAngle(gear)))
                return false;

            double cutterRootDiameter = gear.RootDiameter + gear.NormalModule * requirements.RootClearanceFactor;
            double profileShift = GearGeometryCalculations.ProfileShiftFromThickness(gear, gear.NormalThickness);
            double rootCoefficient = -(cutterRootDiameter - GearGeometryCalculations.ReferenceDiameter(gear)) / (2d * gear.NormalModule) + profileShift;
            double allowedHeight = rough ? Design.RoughCutterSpecification.Cutter.Allowance + finishStockMeanValue : 0d;

            // For internal gears the cutter is checked on a virtual gear with 22 fewer teeth, but
            // at least 10, and its usable profile height must not exceed the allowed height.
            if (GearGeometryCalculations.IsInternal(gear))
            {
                // For example 80 teeth gives 58 virtual teeth; 25 teeth gives 10.
                int virtualTeeth = (int)Math.Max(Math.Abs(GearGeometryCalculations.NumberOfTeeth(gear)) - 22d, 10d);
                double pitchRadius = GearGeometryCalculations.TransverseModule(gear) * virtualTeeth / 2d;
                double rootRadius = (rootCoefficient - profileShift) * gear.NormalModule + pitchRadius;
                double baseRadius = pitchRadius * Math.Cos(GearGeometryCalculations.TransversePressureAngle(gear));
                double tipInvolute = (MathFunctions.Pi - 4d * profileShift * Math.Tan(gear.NormalPressureAngle)) / (2 * virtualTeeth)
                    + MathFunctions.Involute(GearGeometryCalculations.TransversePressureAngle(gear));
                double rootRollAngle = TrigHelper.TanPressureAngleAtRadius(rootRadius, baseRadius);
                double tipRollAngle = Math.Tan(MathFunctions.InverseInvolute(tipInvolute));
                // Profile height from the difference in roll angle between root and tip times the
                // base radius.
                double height = (rootRollAngle - tipRollAngle) * baseRadius;
                if (height > allowedHeight)
                    return false;
            }

            return true;
        }

        #endregion

        public override void ClearCache()
        {
            base.ClearCache();

            phUFinishCutterSimulation = null;
            phURoughCutterSimulation = null;

            foreach (GearProcessSimulation simulation in ProcessSimulations)
                simulation.Clear();

            // Shaver results are only cleared when the rough cutter is not read-only.
            if (_shaverCalculations != null && !RoughCutter.IsReadOnly)
            {
                if (ShaverCalculations.HasShaverSimulation)
                    ShaverCalculations.ShaverSimulation.ClearResults();
                if (ShaverCalculations.HasShaverRedressing)
                    ShaverCalculations.ShaverRedressing.ClearResults();
            }

            if (_manufacturingAnalysis != null)
                _manufacturingAnalysis.Clear();

            if (_manufacturingReport != null)
                _manufacturingReport.Clear();

            // The flank optimisations must exist here; both the constructor and the XML reader
            // create them.
            LeftFlankOptimisation.Clear();
            RightFlankOptimisation.Clear();
        }

        [Browsable(false)]
        [ExpandableProperty("Design")]
        public CylindricalGearDesign Design
        {
            get { return (CylindricalGearDesign)GearDesign; }
        }

        public string UnlicensedRoughingFeatureName
        {
            get
            {
                if (RoughingMethod == CylindricalMftRoughingMethods.Hobbing
                    && !Licence.IsLicensed(LicenceFeature.HobDesign))
                    return LicenceFeatureNames.Instance.GetName(LicenceFeature.HobDesign);

                if (RoughingMethod == CylindricalMftRoughingMethods.Shaping
                    && !Licence.IsLicensed(LicenceFeature.ShaperDesign))
                    return LicenceFeatureNames.Instance.GetName(LicenceFeature.ShaperDesign);

                // Only meaningful while IsRoughingMethodLicensed is false.
                return "Error";
            }
        }

        public bool IsRoughingMethodLicensed
        {
            get
            {
                if (RoughingMethod == CylindricalMftRoughingMethods.Hobbing
                    && !Licence.IsLicensed(LicenceFeature.HobDesign))
                    return false;

                if (RoughingMethod == CylindricalMftRoughingMethods.Shaping
                    && !Licence.IsLicensed(LicenceFeature.ShaperDesign))
                    return false;

                return true;
            }
        }

        public Dictionary<string, List<GearToothPath>> MatingGearTipPaths
        {
            get
            {
                Dictionary<string, List<GearToothPath>> tipPaths;
                // Computed once per invalidation; one list of paths per active mating config,
                // keyed by its name.
                if (!Cache.TryGetValue("MatingGearTipPaths", out tipPaths))
                {
                    tipPaths = new Dictionary<string, List<GearToothPath>>();
                    foreach (MeshedGearManufacturingConfig meshedConfig in MatingConfigs)
                    {
                        CylindricalManufacturingConfig matingConfig = meshedConfig.GetOtherConfig(this);
                        CutterSimulation simulation = matingConfig.MostDetailedCutterSimulation;
                        IGearGeometry matingToothForm = matingConfig.Design;
                        double outsideDiameter = matingConfig.Design.OutsideDiameter;

                        // The mating form comes from its simulation when that is valid, otherwise
                        // from its design.
                        if (simulation.IsValid(new HAL()))
                        {
                            matingToothForm = simulation.DesignThicknessTooth.ToothForm;
                            double simulatedOutsideDiameter = simulation.DesignThicknessTooth.OutsideDiameter;
                            if (!double.IsNaN(outsideDiameter))
                                outsideDiameter = simulatedOutsideDiameter;
                        }

                        GeneratedToothForm toothForm = MostDetailedCutterSimulation.DesignThicknessTooth.ToothForm;
                        // 100 points along the mating tip path, starting at half the outside
                        // diameter.
                        List<GearToothPath> paths = new TipPathGenerator(toothForm, matingToothForm, meshedConfig.Design.CentreDistance)
                            .Generate(outsideDiameter / 2d, 100, toothForm.NormalThickness);

                        tipPaths.Add(matingConfig.Name, paths);
                    }
                    Cache["MatingGearTipPaths"] = tipPaths;
                }
                return tipPaths;
            }
        }

        [VisualResult]
        [ReportableProperty("Status")]
        public MRE StatusSummary
        {
            get
            {
                // Checked in this order, so an OK flag wins over errors or warnings.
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

        [ReportableProperty("Minimum Finish Cutter Gear Root Clearance Factor", "c<sub>P</sub>", MeasurementType.Number)]
        [Description("The nominal clearance required between the form wheel and the gear root factored with the normal module of the gear design.")]
        public double MinimumFinishCutterGearRootClearanceFactor
        {
            get { return phUMinimumFinishCutterGearRootClearanceFactor; }
            set
            {
                if (phUMinimumFinishCutterGearRootClearanceFactor != value)
                {
                    phUMinimumFinishCutterGearRootClearanceFactor = value;
                    Invalidate();
                }
            }
        }

        public CutterSimulation ReportingCutterSimulation
        {
            get
            {
                // The finish simulation is used for reporting only when it is editable and has no
                // error; otherwise the rough one.
                if (HasFinishingCutterSimulation
                    && FinishingMethodCapabilities.HasEditableSimulation(FinishingMethod)
                    && !FinishCutterSimulation.Status.HasError
                    && !FinishCutterSimulation.DesignThicknessTooth.GenerationStatus.HasError)
                    return FinishCutterSimulation;

                return RoughCutterSimulation;
            }
        }

        public SimulatedToothProfile ReportingToothProfile
        {
            get
            {
                switch (CylindricalRatingSettings.Instance.ToothThicknessForReporting)
                {
                    case ToothThicknesses.MinimumThickness:
                        return ReportingCutterSimulation.MinimumThicknessProfile;
                    case ToothThicknesses.MaximumThickness:
                        return ReportingCutterSimulation.MaximumThicknessProfile;
                    case ToothThicknesses.DesignThickness:
                        return ReportingCutterSimulation.DesignThicknessProfile;
                    default:
                        return ReportingCutterSimulation.DesignThicknessProfile;
                }
            }
        }

        public SimulatedTooth ReportingTooth
        {
            get
            {
                switch (CylindricalRatingSettings.Instance.ToothThicknessForReporting)
                {
                    case ToothThicknesses.MinimumThickness:
                        return ReportingCutterSimulation.MinimumThicknessTooth;
                    case ToothThicknesses.MaximumThickness:
                        return ReportingCutterSimulation.MaximumThicknessTooth;
                    case ToothThicknesses.DesignThickness:
                        return ReportingCutterSimulation.DesignThicknessTooth;
                    default:
                        return ReportingCutterSimulation.DesignThicknessTooth;
                }
            }
        }

        public new List<MeshedGearManufacturingConfig> MeshedConfigs
        {
            get { return base.MeshedConfigs.Cast<MeshedGearManufacturingConfig>().ToList(); }
        }

        public IEnumerable<MeshedGearManufacturingConfig> MatingConfigs
        {
            get { return MeshedConfigs.Where(x => x.GearDesign.IsActive); }
        }

        public string GetManufacturingProcessName(bool rough)
        {
            TranslatableString0Parameters cutterName = RoughCutter.DefaultName;
            TranslatableString2Parameters format = STR_RoughManufacturingProcessName;
            if (!rough)
            {
                cutterName = FinishCutter.DefaultName;
                format = STR_FinishManufacturingProcessName;
            }
            return format.Format(cutterName.ToString(), GearDesign.Name);
        }

        [ReportableProperty("Number of Points for Reporting Main Profile Finish Stock", PropertyRestrictions.Positive)]
        public Overridable<int> NumberOfPointsForReportingMainProfileFinishStock
        {
            get
            {
                // The default of 12 is set again on every read; an overridden value is kept.
                phUNumberOfPointsForReportingMainProfileFinishStock.SetCalculatedValue(12, "Default");
                return phUNumberOfPointsForReportingMainProfileFinishStock;
            }
            set
            {
                if (OverridableBase<int>.AreDifferent(phUNumberOfPointsForReportingMainProfileFinishStock, value))
                {
                    phUNumberOfPointsForReportingMainProfileFinishStock = value;
                    // The simulated teeth keep cached finish stock points, so they are cleared
                    // when the count changes.
                    if (HasFinishingCutterSimulation)
                    {
                        foreach (SimulatedTooth tooth in FinishCutterSimulation.AllTeeth)
                            tooth.ClearCache();
                    }
                }
            }
        }

        public CylindricalGearShaverCalculations ShaverCalculations
        {
            [CreatedOnDemand]
            get
            {
                if (_shaverCalculations == null)
                    _shaverCalculations = new CylindricalGearShaverCalculations(this);
                return _shaverCalculations;
            }
        }

        #region Rough Gear Specification

        [ExpandableProperty("Rough Gear Specification")]
        public FiniteCylindricalGearSpecification RoughGearSpecification
        {
            get
            {
                // With no finish stock the rough gear is the finished gear.
                if (!HasFinishStock)
                    return FinishedGearSpecification;

                FiniteCylindricalGearSpecification specification;
                if (!Cache.TryGetValue("RoughGearSpecification", out specification))
                {
                    // The old specification is unsubscribed before it is replaced, so a discarded
                    // one cannot update the pressure angle.
                    if (_roughGearSpecification != null)
                        _roughGearSpecification.Changed -= onRoughGearSpecificationChanged;

                    RoughToothThicknessReporting roughThickness = RoughToothThickness;
                    _roughGearSpecification = FiniteCylindricalGearSpecification.Create<CylindricalGearDesign>(Design, roughThickness);
                    // Keeps the pressure angle the user chose across rebuilds.
                    _roughGearSpecification.NormalPressureAngle = phUDesignedPressureAngle;

                    if (_roughGearSpecification != null)
                        _roughGearSpecification.Changed += onRoughGearSpecificationChanged;

                    Cache["RoughGearSpecification"] = specification = _roughGearSpecification;
                }
                return specification;
            }
        }

        private void initialiseFinishStockSpecification()
        {
            OverridableFinishStock finishStock = createFinishStockSpecification();
            applyFinishStockSpecification(finishStock);
        }

        private OverridableFinishStock createFinishStockSpecification()
        {
            UnitAndDecimalPlaceSettings uadp = new UnitAndDecimalPlaceSettings();
            CylindricalGearDesign design = Design;

            // Reuses the config's own rough thickness when there is one, otherwise starts from the
            // design's; the clone keeps later edits from touching the source object.
            RoughToothThicknessReporting roughThicknessSource = roughToothThicknessRequirements ?? Design.RoughToothThickness;
            roughToothThicknessRequirements = XmlSerialisation.Clone(roughThicknessSource,
                element => RoughToothThicknessReporting.Read(element, design, uadp, CurrentCustomToothThicknessSpecification));

            // Must run after the rough thickness clone above, since the read delegate binds the
            // new _roughToothThicknessRequirements.
            OverridableFinishStock finishStockSource = finishStockSpecification ?? Design.FinishStockSpecification;
            OverridableFinishStock finishStock = XmlSerialisation.Clone(finishStockSource,
                element => OverridableFinishStock.Read(element, FinishedGearSpecification, _roughToothThicknessRequirements, FinishedGearSpecification.ThicknessSpecification, uadp));
            return finishStock;
        }

        private void applyFinishStockSpecification(OverridableFinishStock finishStock)
        {
            // The rough thickness is re-solved first so that it matches this finish stock before
            // the specification is swapped in.
            finishStock.RoughToothThickness.ReSolve();
            // This checks the stored field, not the FinishingMethod getter, because the getter
            // itself reads the stock type being set here.
            if (phUFinishingMethod == CylindricalMftFinishingMethods.None)
                finishStock.FinishStockType = FinishStockType.None;
            else if (finishStock.FinishStockType == FinishStockType.None)
                finishStock.FinishStockType = FinishStockType.Toleranced;
            // Assigning through the property subscribes this config to the finish stock's change
            // events.
            finishStockSpecification = finishStock;
        }

        public RoughToothThicknessReporting RoughToothThickness
        {
            get { return Cache.GetOrCreate("RoughToothThickness", new Func<RoughToothThicknessReporting>(getRoughToothThickness)); }
        }

        [ExpandableProperty("Finished Gear Specification")]
        public FiniteCylindricalGearSpecification FinishedGearSpecification
        {
            get { return Cache.GetOrCreate("Finished Gear Specification", new Func<FiniteCylindricalGearSpecification>(createFinishedGearSpecification)); }
        }

        #endregion

        public CylindricalManufacturingAnalysis ManufacturingAnalysis
        {
            get
            {
                if (_manufacturingAnalysis == null)
                    _manufacturingAnalysis = new CylindricalManufacturingAnalysis(this);
                return _manufacturingAnalysis;
            }
        }

        public CylindricalManufacturingReport ManufacturingReport
        {
            get
            {
                if (_manufacturingReport == null)
                    _manufacturingReport = new CylindricalManufacturingReport(this);
                return _manufacturingReport;
            }
        }

        private void onRoughGearSpecificationChanged(object sender, EventArgs e)
        {
            // The chosen pressure angle is copied back so the next rebuild keeps it, and it is
            // saved with the config.
            phUDesignedPressureAngle = _roughGearSpecification.NormalPressureAngle;
            Invalidate();
        }

        public CylindricalGearShaper GetShaperForAgmaRating()
        {
            return Cache.GetOrCreate("ShaperForAgmaRating", new Func<CylindricalGearShaper>(createShaperForAgmaRating));
        }

        public double MinimumFinishCutterRadius
        {
            get
            {
                // Smallest finish cutter radius: half the root diameter of the thickest rough
                // tooth plus clearance, for example 45 + 0.25 × 3 = 45.75 mm.
                SimulatedTooth tooth = RoughCutterSimulation.MaximumThicknessTooth;
                return 0.5 * tooth.RootDiameter + MinimumFinishCutterGearRootClearanceFactor * Design.NormalModule;
            }
        }

        [ExpandableProperty("Gear Blank")]
        public CylindricalGearManufacturingBlank GearBlank
        {
            get { return phUGearBlank; }
            private set { ChildPropertySetter.Set(value, ref phUGearBlank, this); }
        }

        private OverridableFinishStock finishStockSpecification
        {
            get { return _finishStockSpecification; }
            set { ChildPropertySetter.Set(value, ref _finishStockSpecification, new EventHandler(onFinishStockSpecificationChanged)); }
        }

        private void onFinishStockSpecificationChanged(object sender, EventArgs e)
        {
            ((ICallBackHandler)this).CallBack(sender);
        }

        private RoughToothThicknessReporting roughToothThicknessRequirements
        {
            get { return _roughToothThicknessRequirements; }
            set { _roughToothThicknessRequirements = value; }
        }

        void ICallBackHandler.CallBack(object sender)
        {
            // When the finish stock changes while the effective finishing method is None, the
            // stored finish cutter is released so it is not kept subscribed or saved.
            if (sender is OverridableFinishStock
                && FinishingMethod == CylindricalMftFinishingMethods.None)
                SetFinishCutter(null);

            Invalidate();
        }

        public IUndoable CreateUndoableChange(PropertyReference property, object newValue)
        {
            // Only FinishingMethodSelection has a custom undoable change; any other property
            // throws.
            if (property.Property == PropertyHelper.GetProperty(this, x => x.FinishingMethodSelection))
                return new FinishingMethodChangedEventArgsUndoable(this, property, (EnumWithSelectedValue<CylindricalMftFinishingMethods>)newValue);

            throw new ArgumentException("The property is not undoable");
        }

        #region Process Controls

        [SerialisedField("RoughProcessControlsSettings")]
        [ExpandableProperty("Rough Manufacturing Process Controls")]
        public SharpeningProcessControlsSettings RoughProcessControlsSettings
        {
            get { return _roughProcessControlsSettings; }
            set { ChildPropertySetter.Set(value, ref _roughProcessControlsSettings, this); }
        }

        [SerialisedField("FinishProcessControlsSettings")]
        [ExpandableProperty("Finish Manufacturing Process Controls")]
        public SharpeningProcessControlsSettings FinishProcessControlsSettings
        {
            get { return _finishProcessControlsSettings; }
            set { ChildPropertySetter.Set(value, ref _finishProcessControlsSettings, this); }
        }

        #endregion

        #endregion

        #region Cached Value Calculations

        /// <summary>
        /// Finish stock counts only with a finishing method and a mean value not equal to zero.
        /// </summary>
        private bool calculateHasFinishStock()
        {
            return FinishingMethod != CylindricalMftFinishingMethods.None
                && !MathFunctions.AreEqual(0d, OverridableBase<double>.GetValue(FinishStockSpecification.Tolerance.MeanAverage));
        }

        private OverridableFinishStock resolveFinishStockSpecification()
        {
            finishStockSpecification.RoughToothThickness.ReSolve();
            return finishStockSpecification;
        }

        private CutterSimulation calculateMostDetailedCutterSimulation()
        {
            if (HasFinishingCutterSimulation
                && RoughCutterSimulation.IsValid(new HAL())
                && FinishCutterSimulation.IsValid(new HAL()))
                return FinishCutterSimulation;

            return RoughCutterSimulation;
        }

        private IEnumerable<ISideEffect> roughingMethodSideEffects()
        {
            EnumWithSelectedValue<CylindricalMftRoughingMethods> firstAvailable =
                new EnumWithSelectedValue<CylindricalMftRoughingMethods>(availableRoughingMethods.First(), availableRoughingMethods);
            return new PropertySideEffect[]
            {
                PropertySideEffects.SetValue(this, x => x.RoughingMethodSelection, firstAvailable)
            };
        }

        private IEnumerable<ISideEffect> finishingMethodSideEffects()
        {
            EnumWithSelectedValue<CylindricalMftFinishingMethods> firstAvailable =
                new EnumWithSelectedValue<CylindricalMftFinishingMethods>(availableFinishingMethods.First(), availableFinishingMethods);
            return new PropertySideEffect[]
            {
                PropertySideEffects.SetValue(this, x => x.FinishingMethodSelection, firstAvailable)
            };
        }

        private void createRoughCutter()
        {
            CreateCutter(true);
        }

        private void createFinishCutter()
        {
            CreateCutter(false);
        }

        private RoughToothThicknessReporting getRoughToothThickness()
        {
            return FinishStockSpecification.RoughToothThickness;
        }

        private FiniteCylindricalGearSpecification createFinishedGearSpecification()
        {
            return FiniteCylindricalGearSpecification.Create<CylindricalGearDesign>(Design, Design.ToothThicknessSpecification.CreateThicknessReporting());
        }

        /// <summary>
        /// For hobbing the AGMA rating uses an equivalent shaper at the rough helix angle.
        /// </summary>
        private CylindricalGearShaper createShaperForAgmaRating()
        {
            if (RoughingMethod == CylindricalMftRoughingMethods.Hobbing)
                return RoughHob.GetEquivalentShaper(RoughGearSpecification.HelixAngle);

            if (RoughingMethod == CylindricalMftRoughingMethods.Shaping)
                return RoughShaper;

            return null;
        }

        #endregion

        /// <summary>
        /// Undoable Finishing Method Changed Args
        /// </summary>
        [Description("Undoable Finishing Method Changed Args")]
        public sealed class FinishingMethodChangedEventArgsUndoable : PropertyChangedEventArgsUndoable
        {
            #region Variables

            [SerialisedField("StateData")]
            private List<IXmlStreamable> stateData;

            [SerialisedField("StockType")]
            private FinishStockType stockType;
            #endregion

            #region Constructors
            public FinishingMethodChangedEventArgsUndoable(CylindricalManufacturingConfig cylindricalManufacturingConfig, PropertyReference property, EnumWithSelectedValue<CylindricalMftFinishingMethods> newValue)
                : base(new UndoablePropertyInfo(property, string.Empty), cylindricalManufacturingConfig.FinishingMethodSelection, newValue)
            {
                OverridableFinishStock finStock = cylindricalManufacturingConfig.FinishStockSpecification;
                stockType = finStock.FinishStockType;

                readStateData(finStock);

                // Redo is applied straight away, so building this object also performs the change;
                // the state read just above is therefore the state before the change.
                base.Redo(property.Owner);
            }

            /// <summary>
            /// This overload records the finish stock state but applies nothing and leaves the base
            /// property information unset.
            /// </summary>
            public FinishingMethodChangedEventArgsUndoable(CylindricalManufacturingConfig cylindricalManufacturingConfig, EnumWithSelectedValue<CylindricalMftFinishingMethods> newValue)
            {
                OverridableFinishStock finStock = cylindricalManufacturingConfig.FinishStockSpecification;
                stockType = finStock.FinishStockType;

                readStateData(finStock);
            }

            /// <summary>
            /// Parameterless constructor, needed so the serialised fields can be read back in.
            /// </summary>
            public FinishingMethodChangedEventArgsUndoable()
            { }

            private void readStateData(OverridableFinishStock newSpec)
            {
                stateData = getStateHolders(newSpec).Select(x => x.GetState()).ToList();
            }
            #endregion

            #region IUndoable Members
            public override void Undo(object target)
            {
                applyStateFor(target, base.Undo);
            }

            public override void Redo(object target)
            {
                applyStateFor(target, base.Redo);
            }

            /// <summary>
            /// Runs the undo or redo action while keeping the finish stock state that was stored with this change.
            /// </summary>
            /// <param name="action">This can be Undo or Redo</param>
            public void ApplyState(CylindricalManufacturingConfig config, object target, Action<object> action)
            {
                OverridableFinishStock finStock = config.FinishStockSpecification;
                List<IXmlStreamable> savedStateData = stateData;
                FinishStockType origFinishType = stockType;

                // The current state is captured before the action runs so that the next Undo or
                // Redo restores what is on screen now; stateData and stockType are overwritten
                // here, which is why the saved copies are taken first.
                readStateData(finStock);
                stockType = finStock.FinishStockType;

                // The finishing method setter reapplies the finish stock specification and can
                // change FinishStockType, so the stored stock type and states are written back
                // only after the action has run.
                action(target);

                finStock.FinishStockType = origFinishType;

                // Zip pairs holders with states in the order getStateHolders yields them (rough
                // thickness first, then finish stock), so that order must match the order used
                // when the state was captured; a shorter list silently stops pairing at its end.
                foreach ((IStateHolder holder, IXmlStreamable state) in getStateHolders(finStock).Zip(savedStateData, (holder, state) => (holder, state)))
                    holder.SetState(state);

                // Rough tooth thickness depends on the restored finish stock, so it is re-solved
                // before RaiseChanged lets listeners read it.
                finStock.RoughToothThickness.ReSolve();
                // Raising Changed reaches this config's CallBack, which clears the finish cutter
                // when the method is None and invalidates cached results.
                finStock.RaiseChanged();
            }

            private void applyStateFor(object target, Action<object> action)
            {
                UndoablePropertyInfo propertyInfo = base.GetPropertyInfo(target);
                PropertyReference property = propertyInfo.GetPath().LastElement();
                // The config is taken from the root of the property path rather than from target,
                // since target may be a nested owner of the property.
                CylindricalManufacturingConfig config = (CylindricalManufacturingConfig)property.Root;
                ApplyState(config, target, action);
            }

            /// <summary>
            /// The order here fixes how stored states pair with holders in ApplyState; changing it
            /// mixes up restored state.
            /// </summary>
            private static IEnumerable<IStateHolder> getStateHolders(OverridableFinishStock finishStock)
            {
                yield return finishStock.RoughToothThickness;
                yield return finishStock;
            }
            #endregion
        }
    }
}

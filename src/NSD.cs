namespace CALLEMEX {
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.ComponentModel;
    using System.Drawing;

    using MastaAPIUtility.UnitsAndMeasurements;
    using MathUtility;
    using Utility;
    using Utility.Property;
    using Utility.Translation;
    using Utility.UnitsAndMeasurements;
    using Gears.GearDesigns.Cylindrical;
    using Thickness = CALLEMEX.Gears.Manufacturing.Cylindrical.SimulationTypes;

    /// <summary>
    /// Set of thickness calculations and profile calculations for a cutter simulation.
    /// Contains thickness calculations for minimum material, average material, and maximum material cases.
    /// </summary>
    [Description("Gear Cutter Simulation")]
    public abstract class NSD : HDV, XYM, CYM, KYM
    {
        private static readonly TranslatableString0Parameters CustomMainBladeSpecified = "Custom main blade specified.";
        private static readonly TranslatableString0Parameters NoSuitableCutterPossible = "It is not possible to create a new suitable cutter with the selected settings and manufacturing method.";
        private readonly IYD owner;
        private readonly SBD rim;
        private readonly bool isRough;
        private readonly JKD gear;
        private readonly FZD cutter;
        private static readonly DoubleRange ValidMaxAlphaAngleRange = new DoubleRange(UnitConversions.ToRadians(5d), UnitConversions.ToRadians(45d));

        /// <inheritdoc cref="NSD"/>
        protected NSD(IYD owner, JKD sim, FZD cutter, SBD rim, bool rough)
        {
            this.cutter = cutter;
            gear = sim;
            isRough = rough;
            this.owner = owner;
            this.rim = rim;
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// Name of this cutter simulation.
        /// </summary>
        [SFL(nameof(Name))]
        public override string Name => (
            VRQT ? "Rough" : "Finish"
        ) + " cutter simulation of " + LHET.Name;

        /// <summary>
        /// Applicable gear.
        /// </summary>
        public JKD LHET => gear;

        /// <summary>
        /// Thickness calculators for the given gear.
        /// </summary>
        [NamedObjectList("Thickness Calculators")]
        public IReadOnlyList<RSD> IRQT
        {
            get {
                var thicknessCalculations = new List<RSD>
                {
                    DKQT,
                    UKQT,
                    MKQT,
                };
                return thicknessCalculations;
            }
        }

        /// <summary>
        /// Virtual thickness calculators for the given gear.
        /// </summary>
        [NamedObjectList("Virtual Thickness Calculators")]
        public IReadOnlyList<GZD> PRQT
        {
            get {
                var virtualThicknessCalculations = new List<GZD>
                {
                    JKQT,
                    QKQT,
                    RKQT,
                };
                return virtualThicknessCalculations;
            }
        }
        /// <summary>
        /// Cutter simulations for the given gear mesh.
        /// </summary>
        [NamedObjectList("Gear Mesh Cutter Simulations")]
        public IReadOnlyList<XZD> NRQT {
            get {
                var meshSimulations = ORQT.Select(sim => sim.VDQT).ToList();
                return meshSimulations;
            }
        }

        /// <summary>
        /// Virtual cutter simulations for the given gear mesh.
        /// </summary>
        [NamedObjectList("Gear Mesh Cutter Simulations (Virtual)")]
        public IReadOnlyList<IZD> ORQT
        {
            get {
                // Simulations are gathered from every mesh of the gear and sorted by thickness
                // type, so NRQT returns them in the same order.
                var virtualMeshSimulations = LHET.VQET.SelectMany(MeshSimulationsOf).ToList().OrderBy(sim => sim.NDQT).ToList();
                return virtualMeshSimulations;
            }
        }

        /// <summary>
        /// The gear design owning this cutter simulation.
        /// </summary>
        public IYD MQL => owner;

        /// <summary>
        /// The rough cutter simulation for this gear.
        /// </summary>
        [ExpandableProperty("Rough Cutter Simulation")]
        [Browsable(false)]
        [DML("CutterSimulation")]
        public NSD WJET => VRQT ? this : LHET.WJET;

        /// <summary>
        /// Whether or not this cutter simulation is a rough cutter simulation.
        /// </summary>
        public bool VRQT => isRough;

        public FZD LRQT => cutter;

        public List<LYM> OptionsForDrawing(string drawing) {
            if (IsCutterValid) {
                if (drawing == "Tooth Shape (Average Sn)" || drawing == "Tooth Shape (Max Sn)" || drawing == "Tooth Shape (Min Sn)" || drawing == "Tooth Shape (Least Active Profile)" || drawing == "Nominal Tooth Shape") {
                    // The returned list is the average calculator's NOV list, and entries are
                    // added to that list below.
                    var options = UKQT.NOV;
                    if (drawing == "Tooth Shape (Average Sn)") {
                        foreach (var t in NRQT) {
                            if (t.NDQT == Thickness.MidThickness) {
                                var title = JRM.IPE + t.PDQT;
                                options.Add(new LYM(title, checkedByDefault: true, JRM.PPE));
                            }
                        }
                    }
                    // Finish stock arcs only exist for a finish simulation, which has a rough
                    // stock to compare against.
                    if (!VRQT)
                    {
                        options.Add(new LYM("Finish Stock Indexed Arcs", checkedByDefault: false, Color.Black));
                    }

                    if (WOL.CT(UVL.DebuggingFeatures))
                    {
                        options.Add(new LYM("Unclipped Curves", checkedByDefault: false, Color.Violet));
                    }
                    return options;
                }

                if (drawing == MQL.FPV.DrawingName) {
                    return MQL.FPV.BLJT;
                }

                if (drawing == QKQT.KTQT) {
                    return QKQT.CTQT;
                }

                if (drawing == "Nominal Tooth Shape (Virtual)") {
                    return CKQT.CTQT;
                }
            }
            return new List<LYM>();
        }
        /// <param name="drawingName">Name of the drawing option to pass into the specified items.</param>
        /// <param name="selectedDrawingOptions">The list of drawings that are selected in the visualization window.</param>
        /// <returns>A drawable object that draws all tooth thicknesses passed into the parameters.</returns>
        public VYM CreateDrawable(string drawingName, params string[] selectedDrawingOptions) {
            if (!IsCutterValid) {
                return new VYM();
            }
            if (drawingName == MQL.FPV.DrawingName) {
                return MQL.FPV.EOV(selectedDrawingOptions);
            }

            if (drawingName == QKQT.KTQT) {
                var result = QKQT.XTQT(selectedDrawingOptions);
                if (selectedDrawingOptions.Contains("Fillet and Involute (Nominal Sn)")) {
                    var virtualNominalSnColoring = new PYM(Color.Violet, 0.3);
                    var group = new TBM();
                    group.RT(QKQT.FEQT(100, doVirtualConversion: false), virtualNominalSnColoring);
                    var plotCurve = new CEN();
                    var cutter = QKQT;
                    // For a cutter whose RIV.PG() is true, the points are transformed with PT
                    // using this ratio before plotting. Otherwise the raw points are used.
                    // Math.Abs keeps the ratio's sign independent of the sign of RIV.LG().
                    var alpha = Math.PI / Math.Abs(cutter.RIV.LG());
                    foreach (var point in cutter.PEQT.MainProfile.BR(9)) { plotCurve.FGO(cutter.RIV.PG() ? point.PT(alpha) : point); }
                    plotCurve.VPUG();
                    if (cutter.RIV.PG())
                    {
                        plotCurve.INUG();
                    }
                    group.RT(plotCurve, virtualNominalSnColoring);
                    result.FGO(new VYM(group));
                }
                return result;
            }

            if (drawingName == UKQT.JEQT.DrawingName) {
                return UKQT.JEQT.EOV(selectedDrawingOptions);
            }
            // Error status/calculations will NOT submit. Needs to be returned with an error drawing.
            if (Status.EHGT && !WOL.CT(UVL.DebuggingFeatures)) {
                var erorrClc = new YBM(drawingName);
                erorrClc.FIIT.EM(new ZBM(Status.ToString()));
                return erorrClc.EOV();
            }
            if (drawingName == "Tooth Shape (Average Sn)") {
                return UKQT.OOV(drawingName, selectedDrawingOptions).EOV();
            }

            if (drawingName == "Tooth Shape (Max Sn)") {
                return MKQT.OOV(drawingName, selectedDrawingOptions).EOV();
            }

            if (drawingName == "Tooth Shape (Min Sn)") {
                return DKQT.OOV(drawingName, selectedDrawingOptions).EOV();
            }

            if (drawingName == "Tooth Shape (Least Active Profile)") {
                return EKQT.OOV(drawingName, selectedDrawingOptions).EOV();
            }

            if (drawingName == "Tooth Shape (All Sn)") {
                return WRQT.EOV(selectedDrawingOptions);
            }
            if (drawingName == "Nominal Tooth Shape") {
                return KKQT.OOV(drawingName, selectedDrawingOptions).EOV();
            }

            if (drawingName == "Nominal Tooth Shape (Virtual)") {
                return CKQT.XTQT(selectedDrawingOptions);
            }



            // A name that passes the checks above but matches none of the cases ends up here. The
            // names must match the strings in AvailableDrawings exactly.
            throw new InvalidOperationException("Drawing name not recognized.");
        }


        /// <summary>
        /// Names of drawings that can be shown about this gear.
        /// </summary>
        public List<string> AvailableDrawings
        {
            get {
                var drawingNames = new List<string>();
                // If thickness calculation successfully completed...
                if (IsCutterValid) {
                    // A finish simulation lists drawings only while the rough simulation has no
                    // errors. A rough simulation only needs its own cutter to be valid.
                    if (VRQT || !WJET.Status.EHGT) {
                        drawingNames.Add("Tooth Shape (Average Sn)");
                        drawingNames.Add("Tooth Shape (Min Sn)");
                        drawingNames.Add("Tooth Shape (Max Sn)");
                        drawingNames.Add("Tooth Shape (Least Active Profile)");
                        drawingNames.Add("Tooth Shape (All Sn)");
                        drawingNames.Add(QKQT.KTQT);
                        drawingNames.Add(UKQT.JEQT.DrawingName);
                        if (!(UKQT is GSD)) {
                            drawingNames.Add(MQL.FPV.DrawingName);
                        }
                        if (WOL.CT(UVL.NominalToothShape)) {
                            drawingNames.Add("Nominal Tooth Shape");
                            drawingNames.Add("Nominal Tooth Shape (Virtual)");
                        }
                    }
                }
                return drawingNames;
            }
        }

        /// <summary>
        /// Creates a drawing that shows all thicknesses plotted on top of each other.
        /// </summary>
        public YBM WRQT
        {
            get {
                // Reset drawing window before generating new toothing drawings.
                var allTeeth = new YBM("Tooth Shape (All Sn)");
                // Generate toothing curves
                var averageToothing = UKQT.REQT.GAAT;
                var minimumToothing = DKQT.REQT.GAAT;
                var maximumToothing = MKQT.REQT.GAAT;

                // Reduce drawing clutter by disabling the nominal toothing plot.
                if (NBO.P)
                {
                    var toothPlot = LHET.BNL.TSFT.GAAT;
                    toothPlot.EU.DT = new PYM(Color.HotPink, 1d);
                    allTeeth.FIIT.EM(toothPlot);

                    var activeToothPlot = EKQT.REQT.GAAT;
                    activeToothPlot.EU.DT = new PYM(Color.Green, 1d);
                    allTeeth.FIIT.EM(activeToothPlot);
                }

                // Adjust toothing color for easy evaluation
                minimumToothing.EU.DT = new PYM(Color.Red, 1d);
                averageToothing.EU.DT = new PYM(Color.Black, 1d);
                maximumToothing.EU.DT = new PYM(Color.Blue, 1d);

                // Add toothing curves to the drawing.
                allTeeth.FIIT.EM(minimumToothing);
                allTeeth.FIIT.EM(averageToothing);
                allTeeth.FIIT.EM(maximumToothing);
                return allTeeth;
            }
        }
        /// <summary>
        /// Drawing for the relative chord tooth thickness of this cutter.
        /// </summary>
        public KSD UUQT => UKQT.UUQT;

        /// <summary>
        /// Drawing for the normal chord tooth thickness of this cutter.
        /// </summary>
        public KSD MUQT => UKQT.MUQT;


        [SFL("Highest Finished Form Diameter", MeasurementType.Length)]
        public double YRQT
        {
            get {
                return EKQT.QWO;
            }
        }

        [SFL("Lowest Finished Tip Form Diameter", MeasurementType.Length)]
        public double BRQT
        {
            get {
                return EKQT.LOV;
            }
        }

        [SFL("Least SAP to Form Radius Clearance", MeasurementType.Length)]
        public double ZRQT
        {
            get {
                return EKQT.SEQT;
            }
        }

        public double VMQT
        {
            get {
                return UKQT.VMQT;
            }
        }

        public List<LYM> WOV(string drawingName) {
            return new List<LYM>();
        }

        /// <summary>
        /// Any name other than the relative chord drawing falls through to the normal chord
        /// drawing.
        /// </summary>
        public int YOV(string drawing) {
            if (drawing == UUQT.UT) {
                return UUQT.GT;
            }
            else {
                return MUQT.GT;
            }
        }

        /// <summary>
        /// Selected Options Drawing for normal and relative chord tooth thickness.
        /// </summary>
        /// <param name="drawing">Name of the displayed drawing (currently there is a 1:1 relationship to chord tooth thickness drawings).</param>
        /// <param name="toolSize">Number of teeth/threads assumed for the tool.</param>
        /// <param name="selectedIndices">The selected lines</param>
        /// <returns>The selected options chord tooth thickness drawing.</returns>
        public VYM BOV(string drawing, int toolSize, params string[] selectedIndices) {
            if (!IsCutterValid) {
                return new VYM();
            }
            if (drawing == UUQT.UT) {
                return UUQT.DT(toolSize, selectedIndices);
            }
            else if (drawing == MUQT.UT) {
                return MUQT.DT(toolSize, selectedIndices);
            }
            else {
                throw new InvalidOperationException("Drawing name not recognized.");
            }
        }

        /// <summary>
        /// Names of chord tooth thickness drawings available.
        /// </summary>
        public List<string> ZOV {
            get {
                var drawingNames = new List<string>();
                if (IsCutterValid) {
                    // Chord thickness drawings are only offered for FSD or XSD calculators.
                    if (UKQT is FSD || UKQT is XSD) {
                        drawingNames.Add(UUQT.UT);
                        drawingNames.Add(MUQT.UT);
                    }
                }
                return drawingNames;
            }
        }

        /// <summary>
        /// Re-validates through the owner on every read. Nothing is cached.
        /// </summary>
        private bool IsCutterValid => HKQT(LRQT);

        /// <summary>
        /// Checks if a contained gear design passes validation for this cutter simulation.
        /// </summary>
        protected bool HKQT(FZD cutter) {
            return !MQL.FAJT(cutter, VRQT, Name).EHGT;
        }

        /// <inheritdoc/>
        protected override string statusTitle => Name;

        /// <summary>
        /// Updates the status and returns whether the cutter simulation can be processed.
        /// </summary>
        public bool TKQT(HAL status) {
            // The cutter is checked first. Any later step that reads thickness calculators assumes
            // a valid cutter, so this method returns false and updateStatus stops before those
            // steps run.
            var cutterStatus = MQL.FAJT(LRQT, VRQT, Name);
            if (!cutterStatus.EHGT) {
                return true;
            }

            status.FZRG(cutterStatus);
            // A suitable cutter is only offered when LHET.BNL.FSFT is false. Otherwise the cutter
            // errors are reported with no suggested action.
            if (!LHET.BNL.FSFT) {
                var toothPoints = LDM.LYY.ZLXT(VRQT);
                var virtualPoints = LHET.EQET(VRQT, toothPoints);
                var solidModelSectionParameters = toothPoints.OKJT(VRQT);
                // A replacement cutter is attached to each error only when the virtual tooth
                // points can produce a suitable cutter. Otherwise every error message is replaced
                // with the "not possible" text.
                var noError = LHET.CQET(VRQT, virtualPoints, solidModelSectionParameters);
                if (noError) {
                    // The action is created lazily per error, so LHET.JQET runs only when the user
                    // picks the action.
                    SPV CreateNewSuitableCutter() => new FOV(
                        () => LHET.JQET(VRQT),
                        $"creating new suitable {LHET.LQET(VRQT)}.");
                    foreach (var err in cutterStatus.BZRG) {
                        err.BBRG(CreateNewSuitableCutter);
                    }
                }
                else {
                    foreach (var err in cutterStatus.BZRG) {
                        err.WBRG = NoSuitableCutterPossible;
                    }
                }
            }
            return false;
        }

        protected override void updateStatus(HAL status) {
            if (!TKQT(status)) {
                return;
            }
            if (MQL.KAJT) {
                if (VRQT) {
                    PXL.QT(status, CustomMainBladeSpecified).IBRG = "Rough";
                }
                else {
                    PXL.JT(status, CustomMainBladeSpecified).IBRG = "Finish";
                }
            }
            IEnumerable<RSD> thicknessCalculations = IRQT;
            // Only combine with the rough cutter if we're doing a finish cutter.
            if (!VRQT) {
                // A finish simulation also prepares the rough calculators, with the rough ones
                // first in the sequence. Only this simulation's own statuses are merged into the
                // status below, though.
                thicknessCalculations = WJET.IRQT.Concat(thicknessCalculations);
            }
            OHV.GT.ET(thicknessCalculations, calc => calc.FMQT.IsReadyToReport(), true);
            // The loop reads exactly three entries, which relies on IRQT always returning the min,
            // average and max calculators in that order. Adding or removing a calculator there
            // without changing this bound would either skip a status or throw.
            for (int i = 0; i < 3; ++i) {
                status.FZRG(IRQT[i].Status);
            }

            OHV.GT.ET(PRQT, p => p.FMQT.IsReadyToReport(), true);
            // This bound relies on PRQT always holding three virtual calculators. Only this
            // simulation's own virtual statuses are merged here, not the rough ones.
            for (int i = 0; i < 3; ++i) {
                status.FZRG(PRQT[i].CMQT);
            }
        }

        /// <summary>
        /// A mesh keeps separate simulation lists for each of its gears. The list is picked by
        /// comparing ITGT with this gear by reference.
        /// </summary>
        private IReadOnlyList<IZD> MeshSimulationsOf(RKD mesh) {
            if (!ReferenceEquals(mesh.ITGT, LHET)) {
                return mesh.EKET;
            }
            else {
                return mesh.MKET;
            }
        }

        /// <inheritdoc/>
        public override ELV IsReadyToReport()
        {
            if (Status.EHGT)
            {
                return new ELV(false, "Cutter Simulation has errors. See status window for more information.");
            }

            return base.IsReadyToReport();
        }

        protected override IEnumerable<System.Linq.Expressions.Expression<GXL>> invalidReportableProperties {
            get {
                foreach (var property in base.invalidReportableProperties)
                {
                    yield return property;
                }

                // If there is no least-active-profile calculator, the form-diameter results
                // derived from it cannot be reported.
                if (EKQT == null)
                {
                    yield return () => EKQT;
                    yield return () => YRQT;
                    yield return () => BRQT;
                    yield return () => ZRQT;
                }

                // Form diameters are finished-gear results, so they are invalid on a rough
                // simulation. They may be yielded twice when EKQT is also null.
                if (VRQT)
                {
                    yield return () => YRQT;
                    yield return () => BRQT;
                    yield return () => ZRQT;
                }
            }
        }

        /// <inheritdoc/>
        protected override bool allPropertiesAreInvalid => base.allPropertiesAreInvalid || !IsCutterValid;

        /// <summary>
        /// Status of the cutter simulation.
        /// </summary>
        [SFL("Status")]
        [VYV]
        public MRE QRB {
            get {
                // A clean status shows as a green "OK" instead of the status summary.
                if (Status.OPL)
                {
                    return new JRE("OK", Color.Green, true);
                }

                return Status.QRB();
            }
        }

        /// <summary>
        /// Must run before any thickness property is read, because every calculator property stays
        /// null until then. The virtual calculators wrap the real ones, so each real calculator is
        /// created before its wrapper.
        /// </summary>
        protected void GKQT<P>()
            where P : RSD, new()
        {
            var mid = new P { NDQT = Thickness.MidThickness };
            UKQT = mid;
            var min = new P { NDQT = Thickness.MinThickness };
            DKQT = min;
            var max = new P { NDQT = Thickness.MaxThickness };
            MKQT = max;
            QKQT = new GZD(UKQT) { NDQT = Thickness.VirtualMidThickness };
            JKQT = new GZD(DKQT) { NDQT = Thickness.VirtualMinThickness };
            RKQT = new GZD(MKQT) { NDQT = Thickness.VirtualMaxThickness };
            var active = new P { NDQT = Thickness.MinimumActiveProfile };
            EKQT = active;
            var symSim = new P { NDQT = Thickness.NominalThickness };
            KKQT = symSim;
            CKQT = new GZD(KKQT) { NDQT = Thickness.VirtualNominalThickness };
        }

        [ExpandableProperty("Minimum Thickness")]
        public RSD DKQT { get; private set; }
        [ExpandableProperty("Average Thickness")]
        public RSD UKQT { get; private set; }
        [ExpandableProperty("Maximum Thickness")]
        public RSD MKQT { get; private set; }
        [ExpandableProperty("Smallest Active Profile")]
        public RSD EKQT { get; private set; }
        [ExpandableProperty("Minimum Thickness (Virtual)")]
        public GZD JKQT { get; private set; }
        [ExpandableProperty("Average Thickness (Virtual)")]
        public GZD QKQT { get; private set; }
        [ExpandableProperty("Maximum Thickness (Virtual)")]
        public GZD RKQT { get; private set; }
        [ExpandableProperty("Nominal Thickness", UVL.NominalToothShape)]
        public RSD KKQT { get; private set; }
        [ExpandableProperty("Nominal Thickness (Virtual)", UVL.NominalToothShape)]
        public GZD CKQT { get; private set; }

        /// <summary>
        /// Finds the form diameter of the cutter's profile.
        /// This is not simply the tip diameter; for a topping hob the diameter may be larger than the tip diameter to ensure the tooth fillet gets created properly.
        /// </summary>
        protected HSD FKQT(XBD width, ToleranceExtents sim) {
            // The form diameter uses a copy of the cutter with its radius adjusted where possible.
            // If that copy fails validation, the cutter's own JBO is used in place of width.JBO.
            var cutterForToolRadius = XKQT(MQL, LRQT);
            var noError = HKQT(cutterForToolRadius);
            return FKQT(width, cutterForToolRadius, rim, sim, noError);
        }

        /// <summary>
        /// Finds the form diameter of the cutter's profile.
        /// This is not simply the tip diameter; for a topping hob the diameter may be larger than the tip diameter to ensure the tooth fillet gets created properly.
        /// </summary>
        internal static HSD FKQT(XBD width, FZD cutter, SBD rim, ToleranceExtents sim, bool status) {
            // The status flag picks width.JBO when validation passed and falls back to the
            // cutter's JBO when it did not.
            var cutterSimTooling = status ? width.JBO : cutter.JBO;
            // The WTXT entry for the given tolerance extent is cast to an overridable value. An
            // entry of any other type throws here.
            var simMiu = OverridableBase<double>.TGUG((OverridableBase<double>)cutter.AEJT.WTXT[QQG.TT(sim)]);
            var toolData = YZU.TT(cutter, simMiu, cutterSimTooling);
            var mengerAndPoints = width.QPV(toolData, rim);
            return mengerAndPoints;
        }

        /// <summary>
        /// Creates a 'clone' of the cutter profile with its radius turned to maximize the profile shift angle.
        /// For Gleason cutters, this clone does not occur.
        /// </summary>
        /// <see cref="FZD"/>
        protected FZD XKQT(IYD g, FZD cutter) {
            // A GSD calculator always keeps the cutter unchanged.
            var shouldClone = !(UKQT is GSD);
            if (!shouldClone) {
                return cutter;
            }
            // Math.Acos returns NaN when the ratio falls outside the range -1 to 1. That case, and
            // any angle not strictly between 5° and 45°, leaves the cutter unchanged. For example,
            // a ratio of 0.5 gives about 1.047 rad (60°), which is rejected.
            var radiusForMaxAlpha = Math.Acos(g.GAJT / Math.PI / cutter.UBO);

            if (double.IsNaN(radiusForMaxAlpha) || !ValidMaxAlphaAngleRange.ContainsStrictly(radiusForMaxAlpha)) {
                return cutter;
            }
            // The assignment below goes to the copy, so the caller's cutter is never modified.
            var newTool = FZD.EGO(cutter, cutter.AEJT);
            newTool.JBO = radiusForMaxAlpha;

            return newTool;
        }

        /// <summary>
        /// These names must equal the literals used in OptionsForDrawing, CreateDrawable and
        /// AvailableDrawings.
        /// </summary>
        protected static class ISD
        {
            public const string P = "Tooth Shape (Average Sn)";
            public const string TT = "Tooth Shape (Max Sn)";
            public const string GT = "Tooth Shape (Min Sn)";
            public const string DT = "Tooth Shape (All Sn)";
            public const string UT = "Tooth Shape (Least Active Profile)";
            public const string MT = "Nominal Tooth Shape";
            public const string ET = "Nominal Tooth Shape (Virtual)";
        }
    }
}

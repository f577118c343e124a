/*
 * Searches a cylindrical gear set's design for the helix angle, normal pressure angle, normal
 * module or profile shift that gives the highest rating value XDGT, sizes the face widths so XDGT
 * sits just above 1, tabulates optimised sets over a coarse grid, and steps each of the four
 * parameters across its range to build chart tables. Every operation works through BLUT, the
 * rating, and MFW, its design. The Set… commands change the live design. The grid report and the
 * charts work on copies made with BLUT.MJY and disposed afterwards. CalculateCharts fills the four
 * result fields, the Current/All lists read them, and IOO clears them so the charts can be
 * rebuilt.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using CALLEMEX.Gears;
using CALLEMEX.Geometry;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.UnitsAndMeasurements;

namespace CALLEMEX
{
    /// <summary>
    /// Holds no gear data of its own: everything reads or writes BLUT. YLG and LLG ratings can be
    /// wrapped publicly, and the grid report wraps its copied PFG through the private constructor.
    /// </summary>
    [Description("Cylindrical Gear Set Rating Optimisation Helper")]
    public sealed class SWG : HDV
    {
        #region Creation

        /// <summary>
        /// Used only by HWUT, so the pressure angle and face width steps can run on a copied gear
        /// set instead of the live one.
        /// </summary>
        private SWG(PFG P)
            => BLUT = P;

        public SWG(YLG P)
            => BLUT = P;

        public SWG(LLG P)
            => BLUT = P;

        #endregion

        #region Fields

        /// <summary>
        /// The four chart result pairs stay null until CalculateCharts runs and are set back to
        /// null by IOO. A non-null pressureAngleResults is what disables the chart command again.
        /// </summary>
        private SafetyFactorOptimisationResultsPair<SafetyFactorOptimisationStepResultNumber> profileShiftResults;
        private SafetyFactorOptimisationResultsPair<SafetyFactorOptimisationStepResultAngle> helixAngleResults;
        private SafetyFactorOptimisationResultsPair<SafetyFactorOptimisationStepResultShortLength> normalModuleResults;
        private SafetyFactorOptimisationResultsPair<SafetyFactorOptimisationStepResultAngle> pressureAngleResults;

        #endregion

        #region Properties

        public PFG BLUT { get; }
        /// <summary>
        /// The explicit cast throws InvalidCastException if the rating's design is not a PWU, so
        /// every member that reads MFW depends on that.
        /// </summary>
        public PWU MFW =>
            (PWU)BLUT.MFW;
        [VYV, SFL("Optimisation Report")]
        public YQE ZLUT { get; private set; }

        #endregion

        #region Methods

        /// <summary>
        /// Each command below wraps one public method in an FOV labelled "Run". The
        /// invalidReportableProperties list decides when the command is unavailable.
        /// </summary>
        [SFL("Create Optimisation Report")]
        public AOV SLUT =>
            new FOV(HWUT, "Run");

        /// <summary>
        /// Grid report: for each helix, pressure angle and module grid point, the pressure angle is
        /// optimised and the face widths are sized, and the results are written as one table row.
        /// </summary>
        public void HWUT()
        {
            // A new report replaces any earlier one, so repeated runs do not append to old tables.
            ZLUT = new YQE();

            var table = new PRE();

            ZLUT.FGO(table);

            const int GridDensity = 3;

            // The grid overwrites the design's helix, pressure angle and module, so it runs on a
            // disposable copy and leaves the live set unchanged.
            using (var gear = (PFG)BLUT.MJY(MFW.YUFT(null, false)))
            {
                var design = (PWU)gear.MFW;

                table.XXPT("Helix", "Pressure", "Normal Module", "x", "facewidth");

                foreach (var helix in new DoubleRange(0, design.XSO).GriddedValues(GridDensity))
                {
                    design.JEFT = helix;
                    foreach (var pressure in PressureAngles.GriddedValues(GridDensity))
                    {
                        design.CEFT = pressure;
                        foreach (var module in design.MQFT.GriddedValues(GridDensity))
                        {
                            design.UEFT = module;

                            // EHGT on the design gates AQFT, which gives the design a chance to
                            // recover from the new module before it is rated.
                            if (design.EHGT())
                                design.AQFT();

                            // The order matters: the face widths are sized for the pressure angle
                            // the search has just left. If SetFaceWidths throws
                            // GearDesignException, the whole report stops and the copy is
                            // disposed.
                            new SWG(gear).RWUT();
                            new SWG(gear).SetFaceWidths();

                            // The helix and pressure columns hold the grid values that were set.
                            // The profile shift and the first gear's face width are read after
                            // both searches, so they reflect what the searches left.
                            table.ONB(SCV.TT.GEQG(helix, true), SCV.TT.GEQG(pressure, true), SCV.SD.GEQG(module, true),
                                SCV.VU.GEQG(OverridableBase<double>.TGUG(design.YYTT.JSFT.WNJT.JOXT), true), SCV.SD.GEQG(design.NTGT[0].JRV, true));
                        }
                    }
                }
            }
        }

        [SFL("Set Helix Angle for Maximum Safety Factor")]
        public AOV TWUT =>
            new FOV(GWUT, "Run");

        /// <summary>
        /// Helix search in 1 degree steps over 0 to the design's XSO.
        /// </summary>
        public void GWUT() => OptimiseForMaximumSafetyFactor(GetHelixAngle, SetHelixAngle, 1.0.ToRadians(), DoubleRange.CreateRangeExplicit(0, MFW.XSO));

        [SFL("Set Profile Shift Coefficient for Maximum Safety Factor")]
        public AOV DWUT =>
            new FOV(UWUT, "Run");

        /// <summary>
        /// Profile shift search in steps of 0.1, bounded by the constraint range on QYU.MFFT.
        /// </summary>
        public void UWUT() => OptimiseForMaximumSafetyFactor(GetProfileShift, SetProfileShift, .1, Limits.BEXT<QYU>(x => x.MFFT));

        [SFL("Set Normal Module for Maximum Safety Factor")]
        public AOV MWUT =>
            new FOV(EWUT, "Run");

        public void EWUT()
        {
            // The module range is clipped so it never starts below HEFT. If HEFT lies above MQFT's
            // upper end, the intersection leaves no usable range.
            var validGearRange = MFW.MQFT.Intersection(new DoubleRange(MFW.HEFT, double.PositiveInfinity));
            OptimiseForMaximumSafetyFactor(GetNormalModule, SetNormalModule, 0.00001, validGearRange);
        }

        /// <summary>
        /// Maximises XDGT by minimising its negative over range. New warnings or errors score 100,
        /// which is above −XDGT for any XDGT above −100. The chosen value is then stepped back
        /// toward the start while new warnings remain. If a warning still remains, or XDGT has
        /// fallen below its starting value, the start is restored.
        /// </summary>
        void OptimiseForMaximumSafetyFactor(Func<double> getValue, Action<double> setValue, double step, DoubleRange range)
        {
            // A rating that already has errors is left untouched.
            if (BLUT.Status.EHGT)
                return;

            // Only warnings that were absent at the start count against a trial, so a design that
            // already had warnings can still be optimised.
            bool designHadWarnings = MFW.Status.HZRT,
                ratingHadWarnings = BLUT.Status.HZRT;

            double initial = getValue();

            double original = BLUT.XDGT;
            // Each value is set on the starting set: the setters may change the module, the helix
            // or the pressure angle to keep the set valid, and a change left by one trial would
            // give the next trial, and the value kept at the end, another design than the one rated.
            double module = MFW.UBO, helix = MFW.MBO, pressureAngle = MFW.JBO;
            Action<double> setFromStart = T =>
            {
                MFW.UBO = module;
                MFW.MBO = helix;
                MFW.JBO = pressureAngle;
                setValue(T);
            };
            // KWRT is called before try so that the finally block always pairs it with exactly one
            // RWRT(false), even if the search throws.
            MFW.KWRT();

            try
            {
                Func<double, double> objective = T =>
                {
                    setFromStart(T);
                    if (BLUT.Status.EHGT)
                        return 100;
                    if (!ratingHadWarnings && BLUT.Status.HZRT)
                        return 100;

                    if (!designHadWarnings && MFW.Status.HZRT)
                        return 100;

                    var value = BLUT.XDGT;

                    return -value;
                };

                YRN rootFinder = new YRN(new CRN((x, args) => objective(x)), range, .0001, .001);
                // The range is seeded with seven gridded values before CU runs, so the search does
                // not depend on a single starting point.
                foreach (var val in range.GriddedValues(7))
                    rootFinder.QD(val);
                UZP result = rootFinder.CU();

                // The finder's reported point is applied from the starting set, for the same
                // reason as each trial.
                setFromStart(rootFinder.BG.QOA);

                if ((!designHadWarnings && MFW.Status.HZRT)|| (!ratingHadWarnings && BLUT.Status.HZRT))
                {
                    // Example: start 20°, found 25°, step 1°. The direction is −1, and the loop
                    // tries 24°, 23° and so on until the new warnings clear or it reaches 20°,
                    // where 5 > 5 fails. If found equals the start, the direction is 0 and the
                    // loop does not run.
                    int direction = Math.Sign(initial - getValue());
                    double found = getValue();

                    while (((!designHadWarnings && MFW.Status.HZRT)|| (!ratingHadWarnings && BLUT.Status.HZRT))
                        && Math.Abs(initial - found) > Math.Abs(getValue() - found))
                    {
                        setFromStart(getValue() + direction * step);
                    }
                }
                var newVal = BLUT.XDGT;
                // Falling back to the starting value means the command never leaves a design with
                // new warnings or a lower XDGT than it began with.
                if((!designHadWarnings && MFW.Status.HZRT)|| (!ratingHadWarnings && BLUT.Status.HZRT) || newVal < original)
                    setFromStart(initial);
            }
            finally
            {
                MFW.RWRT(false);
            }
        }

        [SFL("Set Pressure Angle for Maximum Safety Factor")]
        public AOV QWUT =>
            new FOV(RWUT, "Run");

        public void RWUT()
        {
            var p = MFW;
            // The design is read once into p so the getter and setter act on the same PWU. The
            // value is read from JBO and written through CEFT, which may adjust the set.
            OptimiseForMaximumSafetyFactor(() => p.JBO, x => p.CEFT = x, 1.0.ToRadians(), PressureAngles);
        }

        [SFL("Set Face Widths for Required Safety Factor")]
        public AOV LXGT =>
            new FOV(SetFaceWidths, "Run");
        void SetFaceWidths() => OXGT();
        /// <summary>
        /// Finds one face width, applied to every gear, at which XDGT equals 1 + DT. The width is
        /// searched between P and TT and rounded up to 0.0001. If no crossing is found, every gear
        /// gets the first gear's starting width and GearDesignException is thrown.
        /// </summary>
        public void OXGT(double P = .001, double TT = 1, double GT = .0001, double DT = .000001)
        {
            if (MFW.EHGT())
                return;
            
            try
            {
                // The lambda reads DT when it is called, so the reassignment below takes effect:
                // the target becomes XDGT = 1.001 whatever DT was passed. An erroring width scores
                // 100.
                Func<double, double> safetyMargin = x =>
                {
                    foreach (var item in MFW.NTGT)
                        item.JRV = x;
                    if (MFW.Status.EHGT)
                        return 100;
                    var value = BLUT.XDGT;
                    return value - 1 - DT;
                };

                MFW.KWRT();

                DT = .001;
                var mpai = MFW.JTGT.Max(z => Math.Abs(z.OXFT));
                // The lower bound ignores the P passed in. For example, a largest |OXFT| of 0.009
                // gives 0.009 × 10/9 = 0.01, and the bound never drops below 0.0001.
                P = Math.Max(mpai * 10d / 9d, .0001);


                // Only the first gear's width is kept, so on failure every gear gets that width,
                // even if the gears started with different widths.
                double maxInitialWidth = MFW.NTGT[0].JRV;

                // The search runs only if KWP.YG of the margin differs between the two ends.
                // Otherwise no crossing is bracketed and the code falls through to the restore and
                // the throw.
                if (KWP.YG(safetyMargin(P)) != KWP.YG(safetyMargin(TT)))
                {
                    var range = new DoubleRange(P, TT);

                    // PDV(true) is switched back to false only after the first, tight search. The
                    // second search with tolerance GT runs after that switch.
                    BLUT.PDV(true);

                    var withinTolerance = BLUT.XDGT.WG(1, .2);

                    var function = new CRN((x, args) => safetyMargin(x));

                    IRN rootFinder = new IRN(function, range, 1e-10, DT);
                    var root = rootFinder.CU();
                    double fw = TT;
                    BLUT.PDV(false);
                    if (!double.IsNaN(root.QOA))
                    {
                        fw = root.QOA;

                        // If the second search gives NaN, the first search's width is kept.
                        rootFinder = new IRN(function, range, GT, DT);
                        var cb = rootFinder.CU();
                        if (!double.IsNaN(cb.QOA))
                        {
                            fw = cb.QOA;
                        }

                        // Rounding up, never down: 0.01234567 becomes ceil(123.4567) / 10000 =
                        // 0.0124.
                        foreach (DZU item in MFW.NTGT)
                            item.JRV = Math.Ceiling(fw * 10_000) / 10_000;
                        return;
                    }
                }

                foreach (DZU item in MFW.NTGT)
                    item.JRV = maxInitialWidth;

                throw new GearDesignException("Failed to find face width that meets safety factors");
            }
            finally
            {
                MFW.RWRT(false);
            }
        }

        public override string
            Name => $"Optimisation Helper for {BLUT.Name}";

        [SFL("Calculate Optimisation Charts")]
        public AOV CWUT =>
            new FOV(CalculateCharts, "Run");

        /// <summary>
        /// Removes commands from what can be reported: charts once they exist, and every command
        /// when any gear has CSFT set. When both apply, CWUT is yielded twice.
        /// </summary>
        protected override IEnumerable<Expression<GXL>> 
            invalidReportableProperties
        {
            get
            {
                foreach (var item in base.invalidReportableProperties)
                    yield return item;

                if (pressureAngleResults != null)
                    yield return () => CWUT;

                if (MFW.NTGT.Any(x => x.CSFT))
                {
                    yield return () => TWUT;
                    yield return () => DWUT;
                    yield return () => QWUT;
                    yield return () => MWUT;
                    yield return () => LXGT;
                    yield return () => CWUT;
                }
            }
        }

        /// <summary>
        /// Clearing the results after the base reset makes the chart lists empty and enables the
        /// chart command again.
        /// </summary>
        public override void IOO()
        {
            base.IOO();

            profileShiftResults = null;
            helixAngleResults = null;
            normalModuleResults = null;
            pressureAngleResults = null;
        }

        /// <summary>
        /// Each of the four calculations copies the gear set on its own, so no sweep starts from
        /// values left by another.
        /// </summary>
        void CalculateCharts()
        {
            profileShiftResults = CalculateProfileShiftResults();
            helixAngleResults = CalculateHelixAngleResults();
            normalModuleResults = CalculateNormalModuleResults();
            pressureAngleResults = CalculatePressureAngleResults();
        }

        /// <summary>
        /// Optimisation results
        /// </summary>
        [ExpandableProperty("Profile Shift Coefficient Optimisation Results")]
        public SafetyFactorOptimisationResultsPair<SafetyFactorOptimisationStepResultNumber> XWUT => profileShiftResults;

        /// <summary>
        /// Profile shift sweep on a copy: the value is read through TGUG and written as a new
        /// Overridable, in steps of 0.1.
        /// </summary>
        private SafetyFactorOptimisationResultsPair<SafetyFactorOptimisationStepResultNumber> CalculateProfileShiftResults()
        {
            using (var gear = (PFG)BLUT.MJY(MFW.YUFT(null, false)))
            {
                var pw = (PWU)gear.MFW;
                return StepParameter<SafetyFactorOptimisationStepResultNumber>("Profile Shift", gear, () => OverridableBase<double>.TGUG(pw.YYTT.JSFT.WNJT.JOXT),
                    x => pw.YYTT.JSFT.WNJT.JOXT = new Overridable<double>(x), Limits.BEXT<QYU>(x => x.MFFT), .1);
            }
        }
        /// <summary>
        /// Optimisation results
        /// </summary>
        [ExpandableProperty("Helix Angle Optimisation Results")]
        public SafetyFactorOptimisationResultsPair<SafetyFactorOptimisationStepResultAngle> IWUT => helixAngleResults;

        private SafetyFactorOptimisationResultsPair<SafetyFactorOptimisationStepResultAngle> CalculateHelixAngleResults()
        {
            using (var gear = (PFG)BLUT.MJY(MFW.YUFT(null, false)))
            {
                var pw = (PWU)gear.MFW;
                return StepParameter<SafetyFactorOptimisationStepResultAngle>("Helix Angle", gear, () => pw.JEFT, x => pw.JEFT = x, DoubleRange.CreateRangeExplicit(0, pw.XSO), 1.0.ToRadians());
            }
        }

        /// <summary>
        /// Optimisation results
        /// </summary>
        [ExpandableProperty("Normal Module Optimisation Results")]
        public SafetyFactorOptimisationResultsPair<SafetyFactorOptimisationStepResultShortLength> NWUT => normalModuleResults;

        /// <summary>
        /// Optimisation results
        /// </summary>
        [NamedObjectList("All Normal Module Optimisation Results")]
        public IReadOnlyList<SafetyFactorOptimisationResults<SafetyFactorOptimisationStepResultShortLength>> OWUT
        {
            get
            {
                List<SafetyFactorOptimisationResults<SafetyFactorOptimisationStepResultShortLength>> results = new List<SafetyFactorOptimisationResults<SafetyFactorOptimisationStepResultShortLength>>();

                // No module results yet gives an empty list, not null.
                if (NWUT == null)
                    return results;

                var cur = new SafetyFactorOptimisationStepResultShortLength();
                cur.SetSafetyFactors(BLUT);
                cur.StepValue = MFW.UBO;

                // The first entry is the live rating at its current module, so it can be compared
                // with the sweep.
                results.Add(new SafetyFactorOptimisationResults<SafetyFactorOptimisationStepResultShortLength>() { Name = "Current (Normal Module)", StepResults = new List<SafetyFactorOptimisationStepResultShortLength> { cur } });

                results.Add(NWUT.ResultsWithoutWarnings);

                // The full list is added only when warnings removed some steps; otherwise it would
                // repeat the warning-free list.
                if (NWUT.ResultsWithoutWarnings.StepResults.Count < NWUT.Results.StepResults.Count)
                    results.Add(NWUT.Results);

                return results;
            }
        }

        private SafetyFactorOptimisationResultsPair<SafetyFactorOptimisationStepResultShortLength> CalculateNormalModuleResults()
        {
            using (var gear = (PFG)BLUT.MJY(MFW.YUFT(null, false)))
            {
                var pw = (PWU)gear.MFW;
                // The same HEFT clipping as EWUT, applied to the copy's own limits.
                var validGearRange = pw.MQFT.Intersection(new DoubleRange(pw.HEFT, double.PositiveInfinity));
                return StepParameter<SafetyFactorOptimisationStepResultShortLength>("Normal Module", gear, () => pw.UBO, x => pw.UEFT = x, validGearRange, .00001);
            }
        }

        /// <summary>
        /// Optimisation results
        /// </summary>
        [ExpandableProperty("Pressure Angle Optimisation Results")]
        public SafetyFactorOptimisationResultsPair<SafetyFactorOptimisationStepResultAngle> LWUT => pressureAngleResults;

        private SafetyFactorOptimisationResultsPair<SafetyFactorOptimisationStepResultAngle> CalculatePressureAngleResults()
        {
            using (var gear = (PFG)BLUT.MJY(MFW.YUFT(null, false)))
            {
                var pw = (PWU)gear.MFW;
                return StepParameter<SafetyFactorOptimisationStepResultAngle>("Pressure Angle", gear, () => pw.JBO, x => pw.CEFT = x, PressureAngles, 1.0.ToRadians());
            }
        }

        /// <summary>
        /// The constraint set of the rating's design, re-read on every access.
        /// </summary>
        MHM Limits =>
            ((PWU)BLUT.MFW).VMFT;

        // The pressure angles searched: the constraint's range (from 0) from the searches' first 1 deg step: 0 has
        // no involute (base circle = reference circle), the set's profile shift solves no thickness there (its
        // thickness solve throws 'over-constrains' through the setter's shift fix, PWU.AQFT), and the search
        // ended on a NaN rating.
        DoubleRange PressureAngles
        {
            get
            {
                DoubleRange range = Limits.BEXT<PWU>(z => z.JBO);
                return new DoubleRange(Math.Max(range.Min, 1.0.ToRadians()), range.Max);
            }
        }

        /// <summary>
        /// Rates the gear at steps from initial out to both ends of range and returns every
        /// non-error step, plus those without warnings, in ascending order. Returns null if the
        /// gear already has errors. Example: start 20°, step 1°, range 1° to 45°. Downward it rates
        /// 20° to 2°, then 1°. Upward it rates 21° to 44°, then 45°.
        /// </summary>
        SafetyFactorOptimisationResultsPair<T> StepParameter<T>(
            string name, PFG gear, Func<double> getValue, Action<double> setValue, DoubleRange range, double step) where T : SafetyFactorOptimisationStepResult, new()
        {
            if (gear.MFW.EHGT())
                return null;

            var withoutWarnings = new List<T>();
            var all = new List<T>();

            double initial = getValue();
            Action<double> evaluate = x =>
            {
                setValue(x);
                T gt = new T();
                gt.StepValue = x;
                // Steps that error are dropped from both lists, while their StepValue still ran
                // through setValue.
                if (!gear.MFW.EHGT())
                {
                    gt.SetSafetyFactors(gear);
                    if (!gear.MFW.HZRT())
                        withoutWarnings.Add(gt);
                    all.Add(gt);
                }
            };

            double i;
            // The loop stops early on an error and jumps to the end point. If initial − step is
            // already outside the range, initial itself is not rated.
            for (i = initial; !gear.MFW.EHGT() && range.ContainsStrictly(i - step); i -= step)
            {
                evaluate(i);
            }

            evaluate(range.Min);

            // The downward pass collected values from high to low; reversing them puts them first
            // in ascending order.
            withoutWarnings.Reverse();
            all.Reverse();


            double j = initial + step;
            // The value is set before the loop so the first EHGT check reads the state at initial
            // + step, not at range.Min.
            setValue(j);
            for (; !gear.MFW.EHGT() && range.ContainsStrictly(j + step); j += step)
            {
                evaluate(j);
            }

            // The copy is left at range.Max; the caller disposes it.
            evaluate(range.Max);


            SafetyFactorOptimisationResults<T> withoutWarningsResults = new SafetyFactorOptimisationResults<T>();
            withoutWarningsResults.Name = name + " (Without Warnings)";
            withoutWarningsResults.StepResults = withoutWarnings;

            SafetyFactorOptimisationResults<T> allResults = new SafetyFactorOptimisationResults<T>();
            allResults.Name = name;
            allResults.StepResults = all;

            return new SafetyFactorOptimisationResultsPair<T> { Results = allResults, ResultsWithoutWarnings = withoutWarningsResults };
        }

        /// <summary>
        /// Optimisation results
        /// </summary>
        [NamedObjectList("All Helix Angle Optimisation Results")]
        public IReadOnlyList<SafetyFactorOptimisationResults<SafetyFactorOptimisationStepResultAngle>> ZWUT
        {
            get
            {
                List<SafetyFactorOptimisationResults<SafetyFactorOptimisationStepResultAngle>> results = new List<SafetyFactorOptimisationResults<SafetyFactorOptimisationStepResultAngle>>();

                if (helixAngleResults == null)
                    return results;

                var cur = new SafetyFactorOptimisationStepResultAngle();
                cur.SetSafetyFactors(BLUT);
                cur.StepValue = MFW.MBO;

                results.Add(new SafetyFactorOptimisationResults<SafetyFactorOptimisationStepResultAngle>() { Name = "Current (Helix)", StepResults = new List<SafetyFactorOptimisationStepResultAngle> { cur } });

                results.Add(IWUT.ResultsWithoutWarnings);

                if (IWUT.ResultsWithoutWarnings.StepResults.Count < IWUT.Results.StepResults.Count)
                    results.Add(IWUT.Results);

                return results;
            }
        }

        /// <summary>
        /// Optimisation results
        /// </summary>
        [NamedObjectList("All Normal Pressure Angle Optimisation Results")]
        public IReadOnlyList<SafetyFactorOptimisationResults<SafetyFactorOptimisationStepResultAngle>> SWUT
        {
            get
            {
                List<SafetyFactorOptimisationResults<SafetyFactorOptimisationStepResultAngle>> results = new List<SafetyFactorOptimisationResults<SafetyFactorOptimisationStepResultAngle>>();

                if (pressureAngleResults == null)
                    return results;

                {
                    var cur = new SafetyFactorOptimisationStepResultAngle();
                    cur.SetSafetyFactors(BLUT);
                    cur.StepValue = MFW.JBO;

                    results.Add(new SafetyFactorOptimisationResults<SafetyFactorOptimisationStepResultAngle>() { Name = "Current (Normal Pressure Angle)", StepResults = new List<SafetyFactorOptimisationStepResultAngle> { cur } });
                }

                results.Add(LWUT.ResultsWithoutWarnings);

                if (LWUT.ResultsWithoutWarnings.StepResults.Count < LWUT.Results.StepResults.Count)
                    results.Add(LWUT.Results);

                return results;
            }
        }

        /// <summary>
        /// Optimisation results
        /// </summary>
        [NamedObjectList("Helix Angle and Normal Pressure Angle Optimisation Results")]
        public IReadOnlyList<SafetyFactorOptimisationResults<SafetyFactorOptimisationStepResultAngle>> HYUT
        {
            get
            {
                List<SafetyFactorOptimisationResults<SafetyFactorOptimisationStepResultAngle>> results = new List<SafetyFactorOptimisationResults<SafetyFactorOptimisationStepResultAngle>>();
                // Helix lists come first, then pressure angle lists. Either part is empty until
                // charts are calculated.
                results.AddRange(ZWUT);
                results.AddRange(SWUT);
                return results;
            }
        }

        /// <summary>
        /// Optimisation results
        /// </summary>
        [NamedObjectList("All Profile Shift Optimisation Results")]
        public IReadOnlyList<SafetyFactorOptimisationResults<SafetyFactorOptimisationStepResultNumber>> TYUT
        {
            get
            {
                List<SafetyFactorOptimisationResults<SafetyFactorOptimisationStepResultNumber>> results = new List<SafetyFactorOptimisationResults<SafetyFactorOptimisationStepResultNumber>>();

                if (profileShiftResults == null)
                    return results;

                var cur = new SafetyFactorOptimisationStepResultNumber();
                cur.SetSafetyFactors(BLUT);
                // The current value is read the same way the sweep reads profile shift, so the
                // current row and the chart share a scale.
                cur.StepValue = OverridableBase<double>.TGUG(MFW.YYTT.JSFT.WNJT.JOXT);

                results.Add(new SafetyFactorOptimisationResults<SafetyFactorOptimisationStepResultNumber>() { Name = "Current (Profile Shift)", StepResults = new List<SafetyFactorOptimisationStepResultNumber> { cur } });

                results.Add(XWUT.ResultsWithoutWarnings);

                if (XWUT.ResultsWithoutWarnings.StepResults.Count < XWUT.Results.StepResults.Count)
                    results.Add(XWUT.Results);

                return results;
            }
        }

        /// <summary>
        /// The helix is read from MBO but written through JEFT, so the value read back may differ
        /// from the one set.
        /// </summary>
        double GetHelixAngle() => MFW.MBO;
        void SetHelixAngle(double P) => MFW.JEFT = P;

        double GetProfileShift() => OverridableBase<double>.TGUG(MFW.YYTT.JSFT.WNJT.JOXT);
        void SetProfileShift(double P)
        {
            MFW.YYTT.JSFT.WNJT.JOXT = new Overridable<double>(P);
            // The thickness specification does not tell the set of its change; the set is
            // recalculated, as the rating's own profile shift search (LLG.KKUT) does, so the
            // rating reads the new shift.
            MFW.FTL();
        }

        double GetNormalModule() => MFW.UBO;
        /// <summary>
        /// The module is written through UEFT, while OptimiseForMaximumSafetyFactor restores it by
        /// assigning UBO directly.
        /// </summary>
        void SetNormalModule(double P) => MFW.UEFT = P;

        #endregion
    }
}

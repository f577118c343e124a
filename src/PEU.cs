using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CALLEMEX.MastaAPIUtility;

namespace CALLEMEX
{
    using CALLEMEX.Gears.Manufacturing.Cylindrical;
    using CALLEMEX.Utility.ModelValidation;
    using CALLEMEX.Utility.Property;

    /// <summary>
    /// Gear Set Pareto Optimiser base class
    /// </summary>
    [Description("Gear Set Pareto Optimiser")]
    public abstract class PEU : NMU<PFG, CEU>
    {
        /// <summary>
        /// Whether candidates with warnings are removed
        /// </summary>
        [BJV("RemoveCandidatesWithWarnings")]
        private bool removeCandidatesWithWarnings;

        /// <summary>
        /// Whether candidates which cannot be manufactured with cutters from the database are removed
        /// </summary>
        [BJV("RemoveDesignsWhichCannotBeManufacturedWithCuttersFromDatabase")]
        private bool removeUnmanufacturableCandidates;

        /// <summary>
        /// Number of designs with gears which cannot be manufactured from cutters
        /// </summary>
        private int unmanufacturableDesignCount;

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="P"></param>
        protected PEU(PFG P)
        {
            Analysis = P;
        }

        #endregion Constructor

        #region output

        #region CandidateGearSets

        /// <summary>
        /// Candidate Gear Sets - "Candidate Gear Sets"
        /// </summary>
        [NamedObjectList(@"Candidate Gear Sets")]
        public IReadOnlyList<DCU> HURT => CandidateDesignsToDisplay.Select(static P => P.MBV.MFW).ToList();

        /// <summary>
        /// Candidate Gear Sets - "All Candidate Gear Sets"
        /// </summary>
        [NamedObjectList(@"All Candidate Gear Sets")]
        public IReadOnlyList<DCU> TURT => AllCandidateDesignsToDisplay.Select(static P => P.MBV.MFW).ToList();

        /// <inheritdoc/>
        public override IReadOnlyList<string> GBV(GGL<NMU<PFG, CEU>> P) => P.RFRG<PEU>().OFRG(static x => x.TURT).GPY;

        #endregion CandidateGearSets

        #region Selected

        /// <summary>
        /// Selected Candidate Geometry - "Selected Candidate Geometry", The Macro Geometry Data for the selected candidate.<br/> 
        /// Selected Candidate Geometry - "Selected Candidate Geometry"
        /// </summary>
        [ExpandableProperty(@"Selected Candidate Geometry")]
        [System.ComponentModel.ReadOnly(true)]
        public DCU SDRT => JMRT?.MBV.MFW;

        #endregion Selected

        #endregion output

        #region Execute
        /// <inheritdoc/>
        protected override string CYE => "Macro Geometry";

        /// <summary>
        /// Runs the optimiser on the original design and the candidates of the design space search strategy
        /// </summary>
        public override void VYV(TaskProgress P)
        {
            // Any previous original design is released before a new one replaces it, so a rerun
            // never leaves the old wrapper alive.
            IQV.XG(ref XHM);
            // The original design is built even when no search strategy is set, so the optimiser
            // always has a baseline to report against.
            XHM = new(BYV(), UHM.MFW.LVRT, this)
            {
                MBV =
                {
                    Name = "Original Design",
                }
            };

            // With no search strategy there are no candidates to generate; only the original
            // design is refreshed, and the base run is skipped as well.
            if (DesignSpaceSearchStrategy is null)
            {
                return;
            }

            // Existing candidates are invalidated before the new search runs, so results from an
            // earlier run never mix with the new candidates.
            ProgressTreeWindow.StartOnMainWindow("Clearing Candidates", InvalidateCandidates, false, true);

            using (TaskProgress pu = P.CreateNewTask(string.Empty))
            {
                // The last delegate disposes both the inner object and its wrapper, which is how
                // the strategy releases candidates it throws away.
                // Each setter is keyed by the last key of its value's path (ATL.IPY: the item of its
                // last list, a gear or the mesh, else the design), so a chart's slider finds the
                // setter's own value among the path's.
                List<PGN<PFG>> candidates = DesignSpaceSearchStrategy.VYV<PFG, DCU>(pu, CreateCandidate, static P => P?.MFW, static P => { P.MFW.Dispose(); P.Dispose(); }, static P => P.IPY.Last());

                IEnumerable<ATL> rules = candidates.Select(static P => P.BFUG);
                // The names are indexed by group position below, so this list must hold at least
                // one entry per distinct variable, in the same order as the grouping.
                List<string> Strings = GURT(rules);
                // Each variable becomes one optimisation target; the targets are sorted by
                // name after the name for each group index is assigned.
                DURT(candidates.GroupBy(static P => P.OptimiserInput).Select((P, TT) => new WEU<PFG>(Strings[TT], P.Key, P)).OrderBy(static P => P.Name));
            }

            // The base run happens only after the targets are set up, so it sees the new candidate
            // list.
            base.VYV(P);
        }

        /// <summary>
        /// Resets analysis
        /// </summary>
        protected override void ZYV() => GQRT = 0;

        /// <inheritdoc/>
        protected override void TBV(PFG P)
        {
            // A design outside any FE models and calculation (LVRT null, as a design loaded on
            // its own) has none to take the candidate into.
            UHM.MFW.LVRT?.UHV(P);
        }

        /// <summary>
        /// Gets Data
        /// </summary>
        protected override CEU SYV(PFG P) => new(P, UHM.MFW.LVRT, this);

        /// <summary>
        /// Removes invalid candidates
        /// </summary>
        protected override bool HBV(PFG P, object TT)
        {
            // When the cutter check is on, the warning and error check below is skipped; a design
            // is then kept or dropped on manufacturability and the NaN test only.
            if (TQRT)
            {
                // Starts false, so a design with no gears counts as not manufacturable and is
                // removed.
                bool canBeManufactured = false;

                foreach (DZU gear in P.MFW.NTGT.Cast<DZU>())
                {
                    FZD manufacturingGear = FZD.EGO<DZU>(gear, gear.HRET);

                    IEnumerable<CylindricalMftRoughingMethods> methods = YZU.ET(manufacturingGear);

                    // A gear passes if some roughing method has a cutter that gives no error for
                    // it and, when warnings also remove candidates, a cutter without a warning
                    // status.
                    canBeManufactured = methods.Any(method => ERD.TT(method).XCV.Any(cutter => !cutter.FAJT(manufacturingGear, true, gear.Name).EHGT && (!DQRT || !cutter.Status.HZRT)));

                    if (!canBeManufactured)
                    {
                        // One gear that cannot be cut rules out the whole design, so the remaining
                        // gears are not checked.
                        break;
                    }
                }

                if (!canBeManufactured)
                {
                    // The lock guards the shared counter and removal, since this check may run on
                    // several candidates at once.
                    lock (TT)
                    {
                        GQRT += 1;
                        TERT(P);
                    }
                    return true;
                }
            }
            else if (DQRT ? P.MFW.ZBRT() : P.MFW.EHGT())
            {
                lock (TT)
                {
                    // The reason for removal is recorded with the worst severity present, an error
                    // if there is one, otherwise a warning.
                    ZMRT.Add(P.MFW.Status.WOY(P.MFW.Status.EHGT ? StatusItemSeverity.Error : StatusItemSeverity.NormalWarning, true));
                    TERT(P);
                }
                return true;
            }

            // A candidate is kept only if both of these values are numbers; a NaN in either one
            // removes it and adds to the count below.
            if (!double.IsNaN(P.EKGT) && !double.IsNaN(P.JKGT))
            {
                return false;
            }

            lock (TT)
            {
                BMRT += 1;
                TERT(P);
            }
            return true;
        }

        /// <summary>
        /// check if you want cutters to be checked against the database
        /// </summary>
        [SFL(@"Remove Candidates Which Cannot be Manufactured With Cutters from Database?")]
        public bool TQRT
        {
            get => removeUnmanufacturableCandidates;
            set
            {
                removeUnmanufacturableCandidates = value;
                onPropertyChanged();
            }
        }

        /// <summary>
        /// For the number of designs with Gears which cannot be manufactured from cutters
        /// </summary>
        [SFL(@"Number of Designs With Gears Which Cannot Be Manufactured From Cutters")]
        public int GQRT
        {
            get => unmanufacturableDesignCount;
            // Only the reset method writes this count; it is zeroed there and bumped once for each
            // removed design.
            private set => unmanufacturableDesignCount = value;
        }

        /// <summary>
        /// check if you want candidates with warnings to be removed
        /// </summary>
        [SFL(@"Remove Candidates With Warnings?")]
        public bool DQRT
        {
            get => removeCandidatesWithWarnings;
            set
            {
                removeCandidatesWithWarnings = value;
                onPropertyChanged();
            }
        }

        #endregion Execute

        #region Charts

        /// <summary>
        /// Reset Charts - "Reset"
        /// </summary>
        [SFL(@"Reset Charts")]
        public override JOV LYV => new(@"Reset", ResetCharts) { DLQG = @"Resetting Charts" };

        /// <summary>
        /// Add Chart - "Add"
        /// </summary>
        [SFL(@"Add Chart")]
        public override FOV WYV => new(AddChart, @"Add");

        #endregion Charts

        #region invalidate

        /// <inheritdoc/>
        public override void UBV(TaskProgress P)
        {
            // Reasons for removal are cleared together with the candidates so stale messages never
            // show against new results.
            base.UBV(P);
            ReasonsForInvalidCandidates = null;
            ZMRT = null;
        }

        #endregion invalidate

        #region Protected Methods

        /// <inheritdoc/>
        public override string Name => @"Pareto Optimiser";

        /// <inheritdoc />
        protected override ATL DBV(TUN P) => P is HDN ? ((QGN)P).NORT.RPY((object)XHM.MBV.MFW, true) : ((QGN)P).NORT.RPY((object)XHM.MBV, true);

        #endregion Protected Methods

        /// <inheritdoc />
        protected override IEnumerable<System.Linq.Expressions.Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (System.Linq.Expressions.Expression<GXL> item in base.invalidReportableProperties)
                {
                    yield return item;
                }
                // With nothing selected, both selection properties are reported as invalid so the
                // display flags them.
                if (JMRT is null)
                {
                    yield return System.Linq.Expressions.Expression.Lambda<GXL>(System.Linq.Expressions.Expression.Property(System.Linq.Expressions.Expression.Constant(this, typeof(PEU)), typeof(PEU).GetMethod($"get_SDRT", new Type[] { })));
                    yield return System.Linq.Expressions.Expression.Lambda<GXL>(System.Linq.Expressions.Expression.Property(System.Linq.Expressions.Expression.Constant(this, typeof(PEU)), typeof(NMU<PFG, CEU>).GetMethod($"get_SelectedCandidate", new Type[] { })));
                }
                // A count of zero is shown as invalid, so the field is only flagged as normal once
                // a design has actually been removed for lack of cutters.
                if (GQRT == 0)
                {
                    yield return System.Linq.Expressions.Expression.Lambda<GXL>(System.Linq.Expressions.Expression.Convert(System.Linq.Expressions.Expression.Property(System.Linq.Expressions.Expression.Constant(this, typeof(PEU)), typeof(PEU).GetMethod($"get_GQRT", new Type[] { })), typeof(object)));
                }
            }
        }

        /// <inheritdoc />
        protected override string YYV() => XHM.MBV.MFW.Name;

        /// <summary>
        /// Invalidates the candidates
        /// </summary>
        private void InvalidateCandidates(TaskProgress P) => UBV(P);

        /// <summary>
        /// Gets Gears
        /// </summary>
        private PFG CreateCandidate() => BYV();

        /// <summary>
        /// Resets the charts
        /// </summary>
        private void ResetCharts(TaskProgress P)
        {
            using TaskProgress pu = P.CreateNewTask(@"Resetting Charts", 3);

            // Old charts are disposed before the list is replaced so they release their resources.
            using (TaskProgress pt = pu.CreateNewTask(@"Removing Charts", GHM.Count, true))
            {
                foreach (MJU<PFG, CEU> item in GHM)
                {
                    item.Dispose();
                    pt.IncrementProgress();
                }
            }
            GHM = new List<MJU<PFG, CEU>>();

            // One chart is added for each varied input of the strategy.
            if (DesignSpaceSearchStrategy is not null)
            {
                using TaskProgress pt = pu.CreateNewTask(@"Adding Charts From Strategy", DesignSpaceSearchStrategy.EAUG.Count, true);
                foreach (WGN item in DesignSpaceSearchStrategy.EAUG)
                {
                    GHM.Add(new QEU(item, this));
                    pt.IncrementProgress();
                }
            }

            // When the strategy gives no inputs, a single default chart is added so the view is
            // never left empty.
            if (GHM.Count == 0)
            {
                GHM.Add(new QEU(this));
                FURT();
                XURT();
            }

            AURT(pu);
            onPropertyChanged();
        }

        /// <summary>
        /// Adds a chart
        /// </summary>
        private void AddChart()
        {
            GHM.Add(new QEU(this));
            onPropertyChanged();
        }
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility.Property;
using CALLEMEX.UtilityGUI.Databases;

namespace CALLEMEX
{
    /// <summary>
    /// Design space search (Pareto optimiser) base: makes candidate copies of the analysis for every
    /// combination of the values of the strategy's input setters, keeps the valid ones and shows them
    /// on charts. P is the analysed design, TT the candidate that holds a copy of it.
    /// </summary>
    public abstract class NMU<P, TT> : HDV, IDisposable where P : YRG where TT : OMU<P, TT>
    {
        /// <summary>
        /// The analysis the search starts from.
        /// </summary>
        protected P UHM;

        /// <summary>
        /// The candidate that holds the original design.
        /// </summary>
        protected TT XHM;

        /// <summary>
        /// The designs removed as invalid during the last run (owned, disposed with the list).
        /// </summary>
        protected KHM<P> MHM;

        /// <summary>
        /// The valid candidates of the last run, numbered from 1 in TJRT (owned).
        /// </summary>
        protected KHM<TT> EHM;

        private ZDN singleLoadStrategy;

        private ZDN dutyCycleStrategy;

        private List<WEU<P>> targets = new List<WEU<P>>();

        private readonly List<YJU<P, TT>> filters = new List<YJU<P, TT>>();

        private TT selectedCandidate;

        private List<int> selectedIndices = new List<int>();

        protected NMU()
        {
        }

        #region Inputs

        /// <summary>
        /// Gets or sets the analysis to search from.
        /// </summary>
        [ExpandableProperty("Load Case / Duty Cycle")]
        public virtual P Analysis
        {
            get => UHM;
            set
            {
                UHM = value;
                onPropertyChanged();
            }
        }

        /// <summary>
        /// True when the copies of the analysis must keep their monitored (planetary) duplicates.
        /// </summary>
        protected virtual bool OYV => false;

        /// <summary>
        /// The name of the kind of strategy (e.g. "Macro Geometry").
        /// </summary>
        protected abstract string CYE { get; }

        /// <summary>
        /// Picks the strategy from the database of single load strategies; none for an optimiser
        /// without one, whose strategy is then set directly.
        /// </summary>
        public virtual DatabaseWithSelectedItem IYV
        {
            get => null;
            set => DesignSpaceSearchStrategy = (ZDN)value?.SelectedItem;
        }

        /// <summary>
        /// Picks the strategy from the database of duty cycle strategies; none for an optimiser
        /// without one.
        /// </summary>
        public virtual DatabaseWithSelectedItem PYV
        {
            get => null;
            set => DesignSpaceSearchStrategy = (ZDN)value?.SelectedItem;
        }

        /// <summary>
        /// The strategy used when the analysis is a duty cycle.
        /// </summary>
        public ZDN QMRT
        {
            get => dutyCycleStrategy;
            set
            {
                dutyCycleStrategy = value;
                onPropertyChanged();
            }
        }

        /// <summary>
        /// The strategy used when the analysis is a single load case.
        /// </summary>
        public ZDN RMRT
        {
            get => singleLoadStrategy;
            set
            {
                singleLoadStrategy = value;
                onPropertyChanged();
            }
        }

        /// <summary>
        /// True when the analysis is a duty cycle, so the duty cycle strategy applies.
        /// </summary>
        protected bool IsDutyCycle => Analysis is UXG;

        /// <summary>
        /// The strategy of the search: the duty cycle one for a duty cycle, else the single load one.
        /// </summary>
        public ZDN DesignSpaceSearchStrategy
        {
            get => IsDutyCycle ? QMRT : RMRT;
            set
            {
                if (IsDutyCycle)
                {
                    QMRT = value;
                }
                else
                {
                    RMRT = value;
                }
            }
        }

        /// <summary>
        /// The optimisation targets: the input setters grouped by their key.
        /// </summary>
        [NamedObjectList("Optimisation Targets")]
        public IReadOnlyList<WEU<P>> OptimisationTargets => targets;

        /// <summary>
        /// The input setters of all targets.
        /// </summary>
        public IEnumerable<PGN<P>> InputSetters => targets.SelectMany(target => target.InputSetters);

        /// <summary>
        /// Replaces the optimisation targets (null clears them); the old targets are disposed.
        /// </summary>
        protected void DURT(IEnumerable<WEU<P>> newTargets)
        {
            foreach (WEU<P> target in targets)
            {
                target.Dispose();
            }

            targets = newTargets?.ToList() ?? new List<WEU<P>>();
            onPropertyChanged();
        }

        /// <summary>
        /// One name per distinct rule, in the order the rules first appear.
        /// </summary>
        protected List<string> GURT(IEnumerable<ATL> rules) => rules.Distinct().Select(rule => rule.ECRG(false)).ToList();

        #endregion

        #region Run

        /// <summary>
        /// A copy of the analysis to vary.
        /// </summary>
        protected virtual P BYV() => (P)UHM.STGT(OYV);

        /// <summary>
        /// Resets counters and loads before a run.
        /// </summary>
        protected abstract void ZYV();

        /// <summary>
        /// Prepares a copy before its inputs are set.
        /// </summary>
        protected abstract void TBV(P design);

        /// <summary>
        /// Makes the candidate that holds a copy.
        /// </summary>
        protected abstract TT SYV(P design);

        /// <summary>
        /// True (after reporting it) when the copy is invalid and is to be removed.
        /// </summary>
        protected abstract bool HBV(P design, object logger);

        /// <summary>
        /// The reasons the removed copies were invalid.
        /// </summary>
        protected List<string> ZMRT { get; set; } = new List<string>();

        /// <summary>
        /// Number of copies removed because a result was not a number.
        /// </summary>
        protected int BMRT { get; set; }

        /// <summary>
        /// The reasons the candidates were removed, with how many were removed for each.
        /// </summary>
        [SFL("Reasons for Invalid Candidates")]
        public IReadOnlyList<string> ReasonsForInvalidCandidates { get; protected set; }

        /// <summary>
        /// Keeps a removed copy with the other invalid designs, which disposes it.
        /// </summary>
        protected void TERT(P design)
        {
            if (MHM == null)
            {
                MHM = new KHM<P>(DisposeDesign);
            }

            MHM.Add(design);
        }

        private static void DisposeDesign(P design)
        {
            design.MFW?.Dispose();
            design.Dispose();
        }

        /// <summary>
        /// Makes a candidate for every combination of the steps of the optimisation targets, keeps the
        /// valid ones and numbers them.
        /// </summary>
        public virtual void VYV(TaskProgress progress)
        {
            ZYV();
            // The original design is shown under its own name, after the numbered candidates.
            if (XHM != null)
            {
                XHM.TJRT = 0;
                XHM.Name = XGL.JCN;
            }

            ZMRT = new List<string>();
            BMRT = 0;
            IQV.XG(ref MHM);
            IQV.XG(ref EHM);
            EHM = new KHM<TT>(candidate => candidate.Dispose());
            // A target is one variable of the strategy, with a setter for each value its path reaches (one on each
            // gear): its setters take their values together, the k-th of each (a gear's own values, from its own
            // value), so a variable over the gears is one input, and the candidates are the combinations of the
            // targets' steps.
            List<List<PGN<P>>> inputs = targets.Select(target => target.InputSetters.ToList()).Where(setters => setters.Count > 0).ToList();
            List<int> steps = inputs.Select(setters => setters.Min(setter => setter.WFUG().Count)).ToList();
            long count = steps.Aggregate(1L, (product, n) => product * n);
            object logger = new object();
            using (TaskProgress task = progress.CreateNewTask("Evaluating Candidates", count, true))
            {
                int[] index = new int[inputs.Count];
                for (long n = 0; n < count && !task.IsAborting; n++)
                {
                    P design = BYV();
                    TBV(design);
                    for (int i = 0; i < inputs.Count; i++)
                    {
                        foreach (PGN<P> setter in inputs[i])
                        {
                            setter.Apply(design, setter.WFUG()[index[i]]);
                        }
                    }

                    if (!HBV(design, logger))
                    {
                        TT candidate = SYV(design);
                        candidate.TJRT = EHM.Count + 1;
                        candidate.Name = "Candidate " + candidate.TJRT;
                        EHM.Add(candidate);
                    }

                    // The next combination: the last input varies fastest.
                    for (int i = inputs.Count - 1; i >= 0; i--)
                    {
                        if (++index[i] < steps[i])
                        {
                            break;
                        }

                        index[i] = 0;
                    }

                    task.IncrementProgress();
                }
            }

            ReasonsForInvalidCandidates = ZMRT.GroupBy(reason => reason).Select(group => group.Count() + " x " + group.Key).ToList();
            selectedCandidate = null;
            selectedIndices = new List<int>();
            Cache.AT();
            AURT(progress);
            onPropertyChanged();
        }

        /// <summary>
        /// Discards the candidates of the last run.
        /// </summary>
        public virtual void UBV(TaskProgress progress)
        {
            IQV.XG(ref EHM);
            IQV.XG(ref MHM);
            selectedCandidate = null;
            selectedIndices = new List<int>();
            Cache.AT();
            progress?.IncrementProgress();
        }

        #endregion

        #region Candidates

        /// <summary>
        /// The candidate that holds the original design.
        /// </summary>
        public TT VURT => XHM;

        /// <summary>
        /// The valid candidates that pass the table filters.
        /// </summary>
        [NamedObjectList("All Candidate Designs To Display Without Original Design")]
        public IReadOnlyList<TT> AllCandidateDesignsToDisplay => Cache.GetOrAdd(nameof(AllCandidateDesignsToDisplay), () =>
            (IReadOnlyList<TT>)(EHM ?? Enumerable.Empty<TT>()).Where(PassesFilters).ToList());

        /// <summary>
        /// The candidates to display that no other candidate to display dominates over the
        /// strategy's targets.
        /// </summary>
        [NamedObjectList("Candidate Designs To Display")]
        public IReadOnlyList<TT> CandidateDesignsToDisplay => Cache.GetOrAdd(nameof(CandidateDesignsToDisplay), () => ParetoFront(AllCandidateDesignsToDisplay));

        /// <summary>
        /// The candidates to display followed by the original design.
        /// </summary>
        [NamedObjectList("All Candidate Designs Including Original Design")]
        public IReadOnlyList<TT> AllCandidateDesignsIncludingOriginalDesign =>
            AllCandidateDesignsToDisplay.Concat(XHM == null ? Enumerable.Empty<TT>() : new[] { XHM }).ToList();

        private bool PassesFilters(TT candidate)
        {
            foreach (YJU<P, TT> filter in filters)
            {
                ATL path = filter.KBV?.RPY(candidate.MBV, true);
                if (path == null)
                {
                    continue;
                }

                GFV unit = path.RIY();
                DoubleRange range = filter.KQRT;
                foreach (double value in path.IPY.OfType<IConvertible>().Select(value => value.ToDouble(null)))
                {
                    if (!range.ContainsDistance(unit == null ? value : unit.QXY(value)))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// The candidates that no other is at least as good as in every target and better in one.
        /// </summary>
        private IReadOnlyList<TT> ParetoFront(IReadOnlyList<TT> candidates)
        {
            List<DDN> objectives = DesignSpaceSearchStrategy?.TargetsList.ToList() ?? new List<DDN>();
            if (objectives.Count == 0)
            {
                return candidates;
            }

            // Each target as a value to minimise.
            List<double[]> scores = candidates.Select(candidate => objectives.Select(target =>
            {
                double value = target.NORT.RPY(candidate.MBV, true).IPY.OfType<IConvertible>().Select(x => x.ToDouble(null)).DefaultIfEmpty(double.NaN).First();
                return target.CFUG == TargetingPropertyTo.Maximise ? -value : value;
            }).ToArray()).ToList();

            List<TT> front = new List<TT>();
            for (int i = 0; i < candidates.Count; i++)
            {
                bool dominated = false;
                for (int j = 0; j < candidates.Count && !dominated; j++)
                {
                    dominated = j != i && Dominates(scores[j], scores[i]);
                }

                if (!dominated)
                {
                    front.Add(candidates[i]);
                }
            }

            return front;
        }

        private static bool Dominates(double[] a, double[] b)
        {
            bool better = false;
            for (int k = 0; k < a.Length; k++)
            {
                if (double.IsNaN(a[k]) || (!double.IsNaN(b[k]) && a[k] > b[k]))
                {
                    return false;
                }

                better |= double.IsNaN(b[k]) || a[k] < b[k];
            }

            return better;
        }

        /// <summary>
        /// Gets or sets the selected candidate.
        /// </summary>
        public TT JMRT
        {
            get => selectedCandidate;
            set
            {
                selectedCandidate = value;
                onPropertyChanged();
            }
        }

        /// <summary>
        /// Picks the selected candidate from the candidates and the original design.
        /// </summary>
        [SFL("Selected Candidate")]
        public ListWithSelectedItem<TT> SelectedCandidate
        {
            get => new ListWithSelectedItem<TT>(JMRT, AllCandidateDesignsIncludingOriginalDesign);
            set => JMRT = value?.SelectedItem;
        }

        /// <summary>
        /// The selected candidates, by candidate number less one.
        /// </summary>
        public List<int> NURT
        {
            get => selectedIndices;
            set
            {
                selectedIndices = value ?? new List<int>();
                onPropertyChanged();
            }
        }

        /// <summary>
        /// The candidate names of the first optimiser of the given ones.
        /// </summary>
        public abstract IReadOnlyList<string> GBV(GGL<NMU<P, TT>> optimisers);

        /// <summary>
        /// The path a property row of the given input is shown with, for disabling the row.
        /// </summary>
        protected abstract ATL DBV(TUN input);

        /// <summary>
        /// The name of the comparison report.
        /// </summary>
        protected abstract string YYV();

        #endregion

        #region Filters

        /// <summary>
        /// The table filters the candidates to display must pass.
        /// </summary>
        [NamedObjectList("Table Filters")]
        public IReadOnlyList<YJU<P, TT>> TableFilters => filters;

        /// <summary>
        /// Adds a filter on the first input of the strategy.
        /// </summary>
        [SFL("Add Table Filter")]
        public FOV AddTableFilter => new FOV(AddFilter, "Add");

        private void AddFilter()
        {
            ATL property = InputSetters.Select(setter => setter.BFUG).FirstOrDefault() ?? DesignSpaceSearchStrategy?.TargetsList.Select(target => target.NORT).FirstOrDefault();
            if (property == null)
            {
                return;
            }

            filters.Add(new YJU<P, TT>(property, this));
            Cache.AT();
            onPropertyChanged();
        }

        /// <summary>
        /// Removes a table filter.
        /// </summary>
        public void EURT(YJU<P, TT> filter)
        {
            filters.Remove(filter);
            Cache.AT();
        }

        #endregion

        #region Charts

        /// <summary>
        /// The charts of the candidates.
        /// </summary>
        [NamedObjectList("Charts")]
        public List<MJU<P, TT>> GHM { get; protected set; } = new List<MJU<P, TT>>();

        /// <summary>
        /// Recreates the charts.
        /// </summary>
        public abstract JOV LYV { get; }

        /// <summary>
        /// Adds a chart.
        /// </summary>
        public abstract FOV WYV { get; }

        /// <summary>
        /// Clears the selection, which the previous charts made.
        /// </summary>
        protected void FURT()
        {
            selectedCandidate = null;
            selectedIndices = new List<int>();
        }

        /// <summary>
        /// Makes the lists of candidates to display be worked out again.
        /// </summary>
        protected void XURT() => Cache.AT();

        /// <summary>
        /// Brings every chart up to date with the candidates.
        /// </summary>
        protected void AURT(TaskProgress progress)
        {
            using (TaskProgress task = progress.CreateNewTask("Updating Charts", GHM.Count, true))
            {
                foreach (MJU<P, TT> chart in GHM)
                {
                    chart.ARRT();
                    task.IncrementProgress();
                }
            }
        }

        #endregion

        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (Expression<GXL> property in base.invalidReportableProperties)
                {
                    yield return property;
                }

                // Nothing to report before a run has removed a candidate.
                if (ReasonsForInvalidCandidates == null || ReasonsForInvalidCandidates.Count == 0)
                {
                    yield return () => ReasonsForInvalidCandidates;
                }
            }
        }

        public virtual void Dispose()
        {
            IQV.XG(ref EHM);
            IQV.XG(ref MHM);
            IQV.XG(ref XHM);
            foreach (MJU<P, TT> chart in GHM)
            {
                chart.Dispose();
            }

            GHM.Clear();
            DURT(null);
        }

        /// <summary>
        /// A list that owns its items and disposes them with itself.
        /// </summary>
        protected sealed class KHM<X> : List<X>, IDisposable
        {
            private readonly Action<X> dispose;

            public KHM(Action<X> dispose)
            {
                this.dispose = dispose;
            }

            public void Dispose()
            {
                foreach (X item in this)
                {
                    dispose(item);
                }

                Clear();
            }
        }
    }
}

/*
 * Builds a gear set strength optimiser on VUN. The constructor copies the supplied rating and
 * collects the selected failure modes, plus a required safety factor for each failure mode and
 * gear, and registers GetObjective. PerformStrengthOptimisation turns each double property tagged
 * with a MAP failure mode of the original rating into an objective. It then creates a rating for
 * each initial design, processes each one in turn and gathers the results into an LJG with a
 * settings report. Every PFG made through OriginalRating or CreateRating goes into one list, which
 * ReleaseRatings (and Dispose) disposes together with its designs unless KeepDesign recorded them.
 */
namespace CALLEMEX
{
    using CALLEMEX.Gears;
    using CALLEMEX.Materials;
    using CALLEMEX.MastaAPIUtility;
    using CALLEMEX.MathUtility;
    using CALLEMEX.Utility.Licensing;
    using CALLEMEX.Utility.Property;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;

    [Description("Gear Set Optimiser")]
    public abstract class GearOptimiserBase : VUN, IDisposable
    {
        private PFG originalRating;
        private PFG currentRating;
        private List<FailureModes> selectedFailureModes;
        /// <summary>
        /// Keyed by failure mode and the HYTT value of a gear design; filled once in the
        /// constructor from the original rating.
        /// </summary>
        private Dictionary<(FailureModes, int), double> requiredSafetyFactors;
        /// <summary>
        /// Holds every rating this optimiser creates, including the copy made when OriginalRating
        /// is set; ReleaseRatings disposes all of them.
        /// </summary>
        private readonly List<PFG> ratings = new List<PFG>();
        /// <summary>
        /// Designs spared from disposal in ReleaseRatings; KeepDesign adds to it and nothing here
        /// removes from it.
        /// </summary>
        private readonly List<DCU> keptDesigns = new List<DCU>();

        /// <summary>
        /// Returns the safety factor that compares lowest across every rating item and each
        /// selected mode that item supports, with BIDG set from the required factor for that mode
        /// and gear. If CurrentDesign.ZBRT() is true, status is false and a CIP with NaN values
        /// comes back instead. The search starts at OVZ = double.MaxValue, so when no factor is
        /// usable the result has OVZ = -double.MaxValue.
        /// </summary>
        public virtual IComparable GetObjective(out bool status, out string statusMessage)
        {
            if (CurrentDesign.ZBRT())
            {
                status = false;
                statusMessage = CurrentDesign.Status.ToString();
                return new CIP() { AFGT = double.NaN, OVZ = double.NaN };
            }
            status = true;
            statusMessage = "";

            var failureModes = SelectedFailureModes;
            var maxSF = new CIP() { OVZ = double.MaxValue, BIDG = 1 };
            foreach (ZQG item in CurrentRating)
            {
                // Only modes that are both selected and listed in the item's IHV are checked.
                var fm = new List<FailureModes>(failureModes.Intersect(item.IHV));
                var item2 = (XFG)item;
                foreach (var failureMode in fm)
                {
                    var worstSF = item.HEO(failureMode, GearFlanks.Worst, false);
                    // The dictionary indexer throws KeyNotFoundException if the constructor never
                    // added this mode and gear pair.
                    worstSF.BIDG = RequiredSafetyFactors[(failureMode, item2.MFW.HYTT)];
                    // NaN factors are skipped, so a NaN can never become the returned value.
                    if (!double.IsNaN(worstSF.OVZ) && worstSF.CompareTo(maxSF) < 0)
                    { maxSF = worstSF; }
                }
            }
            // Negated before returning: a worst factor of 1.2 is returned with OVZ = -1.2.
            maxSF.OVZ *= -1;
            return maxSF;
        }

        public abstract List<string> BooleanVariableNames { get; }

        public virtual bool IsAdvancedOptimiser { get => false; }

        public abstract bool IsVariableActive(string variableName);

        public abstract void SetVariableActive(string variableName, bool active);

        /// <summary>
        /// These modes are removed from SelectedFailureModes only at the end of the constructor,
        /// after their required safety factors have been recorded.
        /// </summary>
        public virtual List<FailureModes> ExcludedFailureModes => new List<FailureModes>() { FailureModes.SurfaceAndCore };

        /// <summary>
        /// Each of these properties reports OVZ from CFGT on the current rating for one failure
        /// mode. The MAP attribute ties the property to that mode, and PerformStrengthOptimisation
        /// makes it an objective only if ZJG.P of the original rating contains the mode.
        /// </summary>
        [SFL("Bending Safety Factor For Worst Gear")]
        [MAP(FailureModes.RootBending)]
        [Browsable(true)]
        public double WorstBendingSafetyFactor => CurrentRating.CFGT(FailureModes.RootBending, GearFlanks.Worst, true).OVZ;

        [SFL("Contact Safety Factor For Worst Gear")]
        [Browsable(true)]
        [MAP(FailureModes.Pitting)]
        public double WorstContactSafetyFactor => CurrentRating.CFGT(FailureModes.Pitting, GearFlanks.Worst, true).OVZ;

        [MAP(FailureModes.StaticBending)]
        [SFL("Static Bending Safety Factor For Worst Gear")]
        [Browsable(true)]
        public double WorstStaticBendingSafetyFactor => CurrentRating.CFGT(FailureModes.StaticBending, GearFlanks.Worst, true).OVZ;

        [MAP(FailureModes.StaticPitting)]
        [SFL("Static Contact Safety Factor For Worst Gear")]
        [Browsable(true)]
        public double WorstStaticContactSafetyFactor => CurrentRating.CFGT(FailureModes.StaticPitting, GearFlanks.Worst, true).OVZ;

        [MAP(FailureModes.Scuffing)]
        [SFL("Scuffing Safety Factor (Flash Temperature Method) For Worst Gear")]
        [Browsable(true)]
        public double WorstFlashTemperatureScuffingSafetyFactor => CurrentRating.CFGT(FailureModes.Scuffing, GearFlanks.Worst, true).OVZ;

        [MAP(FailureModes.IntegralScuffing)]
        [SFL("Scuffing Safety Factor (Integral Method) For Worst Gear")]
        [Browsable(true)]
        public double WorstIntegralScuffingSafetyFactor => CurrentRating.CFGT(FailureModes.IntegralScuffing, GearFlanks.Worst, true).OVZ;

        [MAP(FailureModes.PermanentDeformation)]
        [SFL("Permanent Deformation Safety Factor For Worst Gear")]
        [Browsable(true)]
        public double WorstPermanentDeformationSafetyFactor => CurrentRating.CFGT(FailureModes.PermanentDeformation, GearFlanks.Worst, true).OVZ;

        [MAP(FailureModes.RootFatigue)]
        [SFL("Crack Initiation Safety Factor For Worst Gear")]
        [Browsable(true)]
        public double WorstCrackInitiationSafetyFactor => CurrentRating.CFGT(FailureModes.RootFatigue, GearFlanks.Worst, true).OVZ;

        [MAP(FailureModes.RootFatigueFracture)]
        [SFL("Fatigue Fracture Safety Factor For Worst Gear")]
        [Browsable(true)]
        public double WorstFatigueFractureSafetyFactor => CurrentRating.CFGT(FailureModes.RootFatigueFracture, GearFlanks.Worst, true).OVZ;

        [MAP(FailureModes.Micropitting)]
        [SFL("Micropitting Safety Factor for Worst Gear")]
        [Browsable(true)]
        public double WorstMicropittingSafetyFactor => currentRating.CFGT(FailureModes.Micropitting, GearFlanks.Worst, true).OVZ;

        public virtual string AdditionalErrorMessage => "";

        /// <summary>
        /// Checks in order: the original design's status, then any subclass message, then the
        /// current rating's status. The first one that applies is returned, and an empty string
        /// means no error.
        /// </summary>
        public string ErrorMessage
        {
            get
            {
                if (OriginalDesign.Status.EHGT) { return "The Optimisation cannot be performed on gear set designs with errors or warnings"; }
                if (AdditionalErrorMessage != "") { return AdditionalErrorMessage; }
                var status = CurrentRating.Status;
                if (status.EHGT) { return status.ToString(); }
                return "";
            }
        }

        public DCU CurrentDesign => CurrentRating.MFW;

        public PFG CurrentRating { get => currentRating; protected set => currentRating = value; }

        public List<FailureModes> SelectedFailureModes { get => selectedFailureModes; set => selectedFailureModes = value; }

        public Dictionary<(FailureModes, int), double> RequiredSafetyFactors { get => requiredSafetyFactors; set => requiredSafetyFactors = value; }

        public PFG OriginalRating
        {
            get => originalRating;
            // Each assignment also replaces the current rating with a fresh MJY copy and records
            // that copy in Ratings, adding one more rating for ReleaseRatings to dispose. A null
            // value makes the MJY call throw.
            set
            {
                originalRating = value;
                currentRating = (PFG)originalRating.MJY();
                Ratings.Add(currentRating);
            }
        }

        public DCU OriginalDesign => OriginalRating.MFW;

        public abstract List<DCU> GetInitialDesigns(int count);

        /// <summary>
        /// OriginalRating must be set first because the failure-mode list and the safety-factor
        /// lookup both read it. Factors are recorded for every selected mode before
        /// ExcludedFailureModes are removed, so excluded modes keep their dictionary entries.
        /// </summary>
        protected GearOptimiserBase(PFG rating)
        {
            XQ = new UUN(GetObjective);
            OriginalRating = rating;
            SelectedFailureModes = ZJG.P(OriginalRating);
            RequiredSafetyFactors = new Dictionary<(FailureModes, int), double>();
            foreach (var item in SelectedFailureModes)
            {
                foreach (var item2 in rating.MFW.NTGT)
                {
                    // Adds one entry per mode and gear HYTT; Dictionary.Add throws
                    // ArgumentException if the same pair occurs twice.
                    RequiredSafetyFactors.Add((item, item2.HYTT), ((XFG)OriginalRating.RGGT(item2.HYTT)).PHV(item));
                }
            }
            foreach (var item in ExcludedFailureModes)
            {
                SelectedFailureModes.Remove(item);
            }
            RQ = 30;
        }

        /// <summary>
        /// Does nothing; it is called after each design is processed in the optimisation loop.
        /// </summary>
        public void UpdateDesign(DCU design) { }

        private List<PFG> Ratings => ratings;

        public abstract List<SFL> VariableProperties { get; }

        /// <summary>
        /// Derives a rating for the given design from the original via MJY and registers it so
        /// ReleaseRatings will dispose it.
        /// </summary>
        protected PFG CreateRating(DCU design)
        {
            var item = (PFG)OriginalRating.MJY(design);
            Ratings.Add(item);
            return item;
        }

        /// <summary>
        /// Same as the overload above, but calls MJY with no design argument.
        /// </summary>
        public PFG CreateRating()
        {
            var item = (PFG)OriginalRating.MJY();
            Ratings.Add(item);
            return item;
        }

        [WUL(ApiName = "PerformStrengthOptimisation")]
        public LJG PerformStrengthOptimisation(int initialDesignCount, bool useCurrentDesignOnly = false)
        {
            // Delegates to the overload below with TaskProgress.NullTaskProgress.
            return PerformStrengthOptimisation(initialDesignCount, TaskProgress.NullTaskProgress, useCurrentDesignOnly);
        }

        [WUL(ApiName = "PerformStrengthOptimisation")]
        public LJG PerformStrengthOptimisation(int initialDesignCount, TaskProgress progress, bool useCurrentDesignOnly = false)
        {
            // Checks the licence first, then sets JQ to false and clears FQ before building the
            // objectives. The loop below checks JQ before each design and stops early once it is
            // true.
            LicensingException.P(UVL.GearSetOptimisation);
            JQ = false;
            FQ.Clear();

            // Only double properties are considered. Those whose MAP failure mode appears in ZJG.P
            // of the original rating become DUN objectives with a default DoubleRange.
            foreach (var item in SFL.FD(this, PropertyRequirements.None, new Type[] { typeof(double) }))
            {
                var item2 = item.AllAttributes.OfType<MAP>().FirstOrDefault();
                var list = ZJG.P(OriginalRating);
                if (item2 != null && list.Contains(item2.FailureMode))
                {
                    var objective = new DUN(item, this, new DoubleRange(), null);
                    FQ.Add(objective);
                }
            }
            // The initial rating and its design are captured so that finally disposes them even
            // though CurrentRating is replaced inside the loop.
            CurrentRating = CreateRating();
            var initialRating = CurrentRating;
            var initialDesign = CurrentRating.MFW;
            try
            {
                PrepareDesign(CurrentDesign);
                List<DCU> list2;
                if (useCurrentDesignOnly)
                {
                    // With useCurrentDesignOnly the only candidate is an MJY(false) copy of the
                    // working design, and no search messages are logged.
                    list2 = new List<DCU>() { CurrentDesign.MJY(false) };
                }
                else
                {
                    WQ(new NUN(new BRE("Searching for " + LJV.TU(initialDesignCount, "initial design")), ROP.Info));
                    list2 = GetInitialDesigns(initialDesignCount);
                    WQ(new NUN(new BRE("Found " + LJV.TU(list2.Count, " initial designs")), ROP.Info));
                }
                var list3 = new List<SQG>();
                using (var taskProgress = progress.CreateNewTask("Optimising " + CurrentDesign.Name, list2.Count, true, false, true))
                {
                    foreach (var item3 in list2)
                    {
                        if (JQ)
                        {
                            break;
                        }
                        // Each candidate gets its own rating from CreateRating. That rating stays
                        // in Ratings, and its design is disposed by ReleaseRatings unless it was
                        // kept.
                        CurrentRating = CreateRating(item3);
                        // VVRT is true only while this design is being processed and is cleared at
                        // the end of the iteration.
                        CurrentDesign.VVRT = true;
                        var item4 = new SQG(item3, CurrentRating);
                        PrepareDesign(CurrentDesign);
                        NQ(taskProgress);
                        OnOptimisationFinished();
                        UpdateDesign(CurrentDesign);
                        item4.JT = SQ();
                        // For example, an original named "Set A" with a rating named "Cycle 1"
                        // becomes "Set A Optimised for Cycle 1".
                        CurrentDesign.Name = OriginalDesign.Name + " Optimised for " + CurrentRating.Name;
                        CurrentDesign.VVRT = false;
                        list3.Add(item4);
                    }
                }
                var result = new LJG(list3);
                // Uses CurrentRating, which is the last processed design's rating, or the initial
                // rating if no candidates were found.
                result.JT = SettingsReport;
                return result;
            }
            finally
            {
                initialRating.Dispose();
                initialDesign.Dispose();
            }
        }

        public virtual void PrepareDesign(DCU design) { }

        public void OnOptimisationFinished() { }

        /// <summary>
        /// Builds a table with a "Safety Factor" label column plus one column for each item of
        /// CurrentRating.NTGT with WCW set. With two such items, each row has three cells. The
        /// table then lists the required factors, the iteration limit, the range variables and the
        /// boolean variables.
        /// </summary>
        public PRE SettingsReport
        {
            get
            {
                var source = CurrentRating.NTGT.Where(x => x.WCW);
                var num = source.Count();
                var report = new PRE();
                report.AXPT("Optimisation Settings", num + 1);
                report.ONB("Duty Cycle", new WRE(CurrentRating.Name, num, 1));
                var array = new string[num + 1];
                array[0] = "Safety Factor";
                for (var i = 0; i < num; i++)
                {
                    array[i + 1] = source.ElementAt(i).MFW.Name;
                }
                report.XXPT(array);
                // If any selected mode has no required safety factor, the report ends after the
                // gear header row, without factors, iterations or variables.
                if (!SelectedFailureModes.All(HasRequiredSafetyFactor))
                {
                    return report;
                }
                foreach (var item in SelectedFailureModes)
                {
                    var array2 = new object[num + 1];
                    array2[0] = JMV.ZT(item);
                    for (var j = 0; j < num; j++)
                    {
                        array2[j + 1] = RequiredSafetyFactors[(item, source.ElementAt(j).HYTT)];
                    }
                    report.ONB(array2);
                }
                report.ONB("Maximum Iterations", new WRE(RQ.ToString(), num, 1));
                report.JXPT(num + 1);
                report.XXPT(new string[3]
                {
                    "Variable",
                    "Min",
                    "Max"
                }).get_FCV(0).HAPT = num - 1;
                // Each variable property is looked up by name via LQ. If its LT flag is set, the
                // row shows its WT range formatted through KG; otherwise it shows "Disabled".
                foreach (var item2 in VariableProperties)
                {
                    var variable = LQ(item2.Name);
                    if (variable.LT)
                    {
                        var row = report.ONB(item2.DescriptionWithHTMLUnits, variable.KG.CXY(variable.WT.Min, true), variable.KG.CXY(variable.WT.Max, true));
                        row.get_FCV(0).HAPT = num - 1;
                    }
                    else
                    {
                        var row2 = report.ONB(item2.DescriptionWithHTMLUnits, new WRE("Disabled", 2, 1));
                        row2.get_FCV(0).HAPT = num - 1;
                    }
                }
                report.JXPT(num + 1);
                var header = report.XXPT(new string[2] { "Variable", "Active" });
                header.get_FCV(0).HAPT = num - 1;
                header.get_FCV(1).HAPT = 2;
                // Adds one row per boolean variable, showing its IsVariableActive state formatted
                // by JMV.NT.
                foreach (var item3 in BooleanVariableNames)
                {
                    var row4 = report.ONB(item3, new WRE(JMV.NT(IsVariableActive(item3)), 2, 1));
                    row4.get_FCV(0).HAPT = num - 1;
                }
                return report;
            }
        }

        [WUL]
        public void Dispose()
        {
            ReleaseRatings();
        }

        /// <summary>
        /// A design recorded here survives ReleaseRatings; only its rating is disposed.
        /// </summary>
        public void KeepDesign(DCU design)
        {
            keptDesigns.Add(design);
        }

        /// <summary>
        /// Nulls both rating fields first, then disposes each recorded rating and, unless kept, its
        /// design. The list is emptied, so a second call disposes nothing more.
        /// </summary>
        public void ReleaseRatings()
        {
            originalRating = null;
            currentRating = null;
            foreach (var item in Ratings)
            {
                if (item.MFW != null && !keptDesigns.Contains(item.MFW))
                {
                    item.MFW.Dispose();
                }
                item.Dispose();
            }
            Ratings.Clear();
        }

        protected string SplitMarker => "#@*Split";

        /// <summary>
        /// True if any key has this failure mode, whatever its gear value.
        /// </summary>
        private bool HasRequiredSafetyFactor(FailureModes failureMode)
        {
            return RequiredSafetyFactors.Select(x => x.Key.Item1).Contains(failureMode);
        }
    }

    /// <summary>
    /// Carries a single design, set once in the constructor and read-only afterwards.
    /// </summary>
    public sealed class DesignEventArgs : EventArgs
    {
        private readonly DCU design;

        public DesignEventArgs(DCU design)
        {
            this.design = design;
        }

        public DCU Design => design;
    }
}

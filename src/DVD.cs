/*
 * Computes shaving redressings for a hobbed gear at four limit cases, each pairing a minimum or
 * maximum start of shaving profile with a minimum or maximum end. The constructor fills unset
 * (zero) start and end overrides from LUJT.HG. Each limit property passes its override, a default
 * taken from the cutter simulation YUJT when present and otherwise from the designed gear, and a
 * source label to FMJT. BIV feeds those limits to YIV and stores the four results in LUJT.ST,
 * while LUJT.ZT holds the selected design per case. Charts, settings rows and status reads go
 * through RedressingOf, so they need BIV to have filled ST.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using CALLEMEX.Gears.Manufacturing.Cylindrical;
using CALLEMEX.Gears.Manufacturing.Cylindrical.AxialAndPlungeShavingDynamics;
using CALLEMEX.Gears.Manufacturing.Cylindrical.ShaveForNoise;
using CALLEMEX.Utility;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.Translation;
using CALLEMEX.UtilityGUI.Charts;

namespace CALLEMEX
{
    /// <summary>
    /// Abstract base over the gear type GT, with the four limit cases keyed by RedressingType in
    /// the shared LUJT dictionaries ST (calculated redressings) and ZT (selected design per case).
    /// </summary>
    [Description("Shaving Dynamics Calculation for Hobbed Gears")]
    public abstract class DVD<GT> : BOD<GT> where GT : OOD
    {
        
        
        #region Constructor
        protected DVD(GOD<GT> P) : base(P)
        {
            BAV(P.WT);
            // A zero override counts as unset, so a value deliberately set to exactly 0 is
            // replaced here too. With HG.QWO = 20 and HG.LOV = 30: min start UG = 20, max start EG
            // = 20.0001, min end JG = 29.9999, max end QG = 30, so each maximum differs from its
            // minimum by 0.0001.
            if (LUJT.UG.OverrideValue == 0.0)
            {
                LUJT.UG.OverrideValue = LUJT.HG.QWO;
            }
            if (LUJT.EG.OverrideValue == 0.0)
            {
                LUJT.EG.OverrideValue = LUJT.HG.QWO+0.0001;
            }
            if (LUJT.JG.OverrideValue == 0.0)
            {
                LUJT.JG.OverrideValue = LUJT.HG.LOV-0.0001;
            }
            if (LUJT.QG.OverrideValue == 0.0)
            {
                LUJT.QG.OverrideValue = LUJT.HG.LOV;
            }
        }
        #endregion

        
        #region Properties

        /// <summary>
        /// Placeholder {0} takes the shaver's name and {1} the finishing method; NoShaverReason
        /// fills both.
        /// </summary>
        private static readonly TranslatableString0Parameters NoShaver =
            "The redressings are not calculated: the shaver is the database's read-only '{0}', as the gear's finish cutter is not a shaver (its finishing method is {1}).";

        /// <summary>
        /// Uses {1} before {0}; the arguments keep the same order as in the message above.
        /// </summary>
        private static readonly TranslatableString0Parameters NoShaverMade =
            "The redressings are not calculated: no shaver has been made for the gear (its finishing method is {1}; the shaver is the database's read-only '{0}'): 'Create New Finish Cutter Compatible with Gear in Design Mode' ('cutter finish' at the start) makes one.";

        // The cause by the gear's finishing method: a shaving method whose shaver has not been made yet, or another method.
        private string NoShaverReason => string.Format((LUJT.FG?.LYHT == CylindricalMftFinishingMethods.Shaving || LUJT.FG?.LYHT == CylindricalMftFinishingMethods.PlungeShaving
            ? NoShaverMade : NoShaver).TranslatableString, LUJT.WT?.Name, LUJT.FG?.LYHT);

        // The redressings of a limit case, which CMJT calculates only with a shaver; without one,
        // the reason.
        private NOD<GT> RedressingOf(RedressingType type)
        {
            // ST holds only the cases that BIV stored, so a missing entry is reported with the
            // finishing-method-specific reason instead of a bare lookup failure.
            if (!LUJT.ST.TryGetValue(type, out NOD<GT> redressing))
            {
                throw new System.InvalidOperationException(NoShaverReason);
            }
            return redressing;
        }

        private GT SelectedRedressingOf(RedressingType type)
        {
            // Called only for its throw: a missing calculated case fails with the shaver reason
            // even when a selection exists. A case with no selection yields null.
            RedressingOf(type);
            return LUJT.ZT.TryGetValue(type, out GT selected) ? selected : null;
        }

        /// <summary>
        /// Read by invalidReportableProperties to decide whether the min end, max start and max end
        /// limits are reported.
        /// </summary>
        [SFL("Calculate Minimum and Maximum Start of Shaving Profile?")]
        public bool CalculateMinMaxSSP { get => calculateMinMaxSSP; set { calculateMinMaxSSP = value; onPropertyChanged(); } }
        private bool calculateMinMaxSSP;

        /// <summary>
        /// Gates reporting of the MinSSPMinESP redressing and the merging of all four redressing
        /// statuses in updateStatus.
        /// </summary>
        [SFL("Override Redressing Limits?")]
        public bool Overridable { get => overridable; set { overridable = value; onPropertyChanged(); } }
        private bool overridable;

        /// <summary>
        /// Matters only while Overridable is set; then the min start limit is reported as well.
        /// </summary>
        [SFL("Override Minimum Start of Shaving Profile?")]
        public bool OverrideMinStartOfShavingProfile { get => overrideMinStartOfShavingProfile; set { overrideMinStartOfShavingProfile = value; onPropertyChanged(); } }
        private bool overrideMinStartOfShavingProfile;

        [SFL("Selected Redressing")]
        public override ListWithSelectedItem<GT> CurrentSelectedRedressing
        {
            get
            {
                // The list and the selection come from the MinSSPMinESP case only; the other three
                // follow it through the setter.
                var redressing = RedressingMinSSPMinESP;

                var redressings = redressing.Redressings.Where(design=>design.TUJT).ToList();
                
                
                return new ListWithSelectedItem<GT>(MMJT(SelectedRedressingOf(RedressingType.MinSSPMinESP), redressing), redressings);
            }

            // Keeps all four cases on the same design by matching the chosen item's Name in each
            // case's redressings. A case with no match gets null; SingleOrDefault throws if a name
            // appears more than once in a case. Nothing changes, and no notification is raised,
            // when the MinSSPMinESP selection is already the chosen item.
            set
            {
                if (LUJT.ZT[RedressingType.MinSSPMinESP] != value.SelectedItem)
                {
                    var name = ((HDV)value.SelectedItem).Name;
                    var redressingMinSSPMinESP = RedressingMinSSPMinESP.Redressings.SingleOrDefault(design => ((HDV)design).Name == name);
                    var redressingMinSSPMaxESP = RedressingMinSSPMaxESP.Redressings.SingleOrDefault(design => ((HDV)design).Name == name);
                    var redressingMaxSSPMinESP = RedressingMaxSSPMinESP.Redressings.SingleOrDefault(design => ((HDV)design).Name == name);
                    var redressingMaxSSPMaxESP = RedressingMaxSSPMaxESP.Redressings.SingleOrDefault(design => ((HDV)design).Name == name);

                    LUJT.ZT[RedressingType.MinSSPMinESP] = redressingMinSSPMinESP;
                    LUJT.ZT[RedressingType.MinSSPMaxESP] = redressingMinSSPMaxESP;
                    LUJT.ZT[RedressingType.MaxSSPMinESP] = redressingMaxSSPMinESP;
                    LUJT.ZT[RedressingType.MaxSSPMaxESP] = redressingMaxSSPMaxESP;

                    onPropertyChanged();
                }
            }
        }

        [NamedObjectList("Redressing Settings")]
        public override IReadOnlyList<IOD<GT>> RedressingSettings
        {
            get
            {
                var redressingSettings = new List<IOD<GT>>();
                // Builds one row per index, in the order MinMin, MinMax, MaxMin, MaxMax. Each of
                // the other three cases must hold at least as many redressings as MinSSPMinESP, or
                // the indexing throws.
                for (int i = 0; i < RedressingMinSSPMinESP.Redressings.Count; i++)
                {
                    var redressingSetting = new IOD<GT>(new GT[] {RedressingMinSSPMinESP.Redressings[i], RedressingMinSSPMaxESP.Redressings[i], RedressingMaxSSPMinESP.Redressings[i], RedressingMaxSSPMaxESP.Redressings[i]});
                    redressingSettings.Add(redressingSetting);
                }

                return redressingSettings;
            }

        }
        

        [SFL("Redressing Chart (Minimum Start and End of Shaving Profile)")]
        public Chart2dDefinition MinStartMinEndOfShavingProfileChart
        {
            get
            {
                // A null selection gives an empty chart; with a selection, the chart is drawn from
                // the case's MMJT result with LUJT.DG. The other three charts follow the same
                // pattern for their own case.
                if (SelectedRedressingOf(RedressingType.MinSSPMinESP) != null)
                {
                    return ((GT)MMJT(LUJT.ZT[RedressingType.MinSSPMinESP], RedressingMinSSPMinESP)).WIV("Redressing at Minimum Start and End of Shaving Profile", LUJT.DG);
                }
                return new Chart2dDefinition("");
            }
        }

        [SFL("Redressing Chart (Minimum Start and Maximum End of Shaving Profile)")]
        public Chart2dDefinition MinStartMaxEndOfShavingProfileChart
        {
            get
            {
                if (SelectedRedressingOf(RedressingType.MinSSPMaxESP) != null)
                {
                    return ((GT)MMJT(LUJT.ZT[RedressingType.MinSSPMaxESP], RedressingMinSSPMaxESP)).WIV("Redressing at Minimum Start and Maximum End of Shaving Profile", LUJT.DG);
                }
                return new Chart2dDefinition("");
            }
        }

        [SFL("Redressing Chart (Maximum Start and Minimum End of Shaving Profile)")]
        public Chart2dDefinition MaxStartMinEndOfShavingProfileChart
        {
            get
            {
                if (SelectedRedressingOf(RedressingType.MaxSSPMinESP) != null)
                {
                    return ((GT)MMJT(LUJT.ZT[RedressingType.MaxSSPMinESP], RedressingMaxSSPMinESP)).WIV("Redressing at Maximum Start and Minimum End of Shaving Profile", LUJT.DG);
                }
                return new Chart2dDefinition("");
            }
        }

        [SFL("Redressing Chart (Maximum Start and End of Shaving Profile)")]
        public Chart2dDefinition MaxStartMaxEndOfShavingProfileChart
        {
            get
            {
                if (SelectedRedressingOf(RedressingType.MaxSSPMaxESP) != null)
                {
                    return ((GT)MMJT(LUJT.ZT[RedressingType.MaxSSPMaxESP], RedressingMaxSSPMaxESP)).WIV("Redressing at Maximum Start and End of Shaving Profile", LUJT.DG);
                }
                return new Chart2dDefinition("");
            }
        }

        [ExpandableProperty("Minimum Start of Shaving Profile")]
        public FFL<STM> MinStartOfShavingProfile
        {
            get
            {
                //如果已经做了切削模拟，则获取节点上保存的数据
                if (YUJT != null)
                {
                    // Min start takes QWO from DKQT, and max end takes LOV from DKQT; min end and
                    // max start take their values from MKQT instead.
                    return FMJT(LUJT.UG, YUJT.DKQT.QWO, "from cutter simulation");
                }
                else
                {
                    // Without a simulation, both start limits default to the designed gear's QWO
                    // and both end limits to its LOV.
                    return FMJT(LUJT.UG,DesignedGear.QWO, "from the designed gear");
                }
            }
        }

        [ExpandableProperty("Minimum End of Shaving Profile")]
        public FFL<STM> MinEndOfShavingProfile
        {
            get
            {
                //如果已经做了切削模拟，则获取节点上保存的数据
                if (YUJT != null)
                {
                    return FMJT(LUJT.JG, YUJT.MKQT.LOV, "from cutter simulation");
                }
                else
                {
                    return FMJT(LUJT.JG, DesignedGear.LOV, "from the designed gear");
                }
            }
        }

        [ExpandableProperty("Maximum Start of Shaving Profile")]
        public FFL<STM> MaxStartOfShavingProfile
        {
            get
            {
                //如果已经做了切削模拟，则获取节点上保存的数据
                if (YUJT != null)
                {
                    return FMJT(LUJT.EG, YUJT.MKQT.QWO, "from cutter simulation");
                }
                else
                {
                    return FMJT(LUJT.EG, DesignedGear.QWO, "from the designed gear");
                }
            }
        }

        [ExpandableProperty("Maximum End of Shaving Profile")]
        public FFL<STM> MaxEndOfShavingProfile
        {
            get
            {
                //如果已经做了切削模拟，则获取节点上保存的数据
                if (YUJT != null)
                {
                    return FMJT(LUJT.QG, YUJT.DKQT.LOV, "from cutter simulation");
                }
                else
                {
                    return FMJT(LUJT.QG, DesignedGear.LOV, "from the designed gear");
                }
            }
        }

        [ExpandableProperty("Redressing at Minimum Start and End of Shaving Profile")]
        public NOD<GT> RedressingMinSSPMinESP
        {
            get
            {
                return RedressingOf(RedressingType.MinSSPMinESP);
            }
        }

        [ExpandableProperty("Redressing at Minimum Start and Maximum End of Shaving Profile")]
        public NOD<GT> RedressingMinSSPMaxESP
        {
            get
            {
                return RedressingOf(RedressingType.MinSSPMaxESP);
            }
        }

        [ExpandableProperty("Redressing at Maximum Start and End of Shaving Profile")]
        public NOD<GT> RedressingMaxSSPMaxESP
        {
            get
            {
                return RedressingOf(RedressingType.MaxSSPMaxESP);
            }
        }

        [ExpandableProperty("Redressing at Maximum Start and Minimum End of Shaving Profile")]
        public NOD<GT> RedressingMaxSSPMinESP
        {
            get
            {
                return RedressingOf(RedressingType.MaxSSPMinESP);
            }
        }

        /// <summary>
        /// The iterator is lazy, so the flags are read each time the sequence is enumerated, not
        /// when it is created.
        /// </summary>
        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (var item in base.invalidReportableProperties)
                {
                    yield return item;
                }

                // The three other cases, the settings rows and the selection are always reported;
                // MinSSPMinESP is reported only while Overridable is set.
                yield return () => RedressingMinSSPMaxESP;
                yield return () => RedressingMaxSSPMinESP;
                yield return () => RedressingMaxSSPMaxESP;
                yield return () => RedressingSettings;
                yield return () => CurrentSelectedRedressing;

                if (CalculateMinMaxSSP)
                {
                    yield return () => MinEndOfShavingProfile;
                    yield return () => MaxStartOfShavingProfile;
                    yield return () => MaxEndOfShavingProfile;
                }

                if (Overridable)
                {
                    // Min start is reported only when both Overridable and
                    // OverrideMinStartOfShavingProfile are true.
                    yield return () => RedressingMinSSPMinESP;
                    if (OverrideMinStartOfShavingProfile)
                    {
                        yield return () => MinStartOfShavingProfile;
                    }
                }
            }
        }

        #endregion




        protected override void updateStatus(HAL status)
        {
            base.updateStatus(status);
            // CMJT calculates no redressings without a shaver.
            if (LUJT.WT == null || LUJT.WT.UOO)
            {
                status.ET((TranslatableString0Parameters)NoShaverReason);
            }

            // Each getter throws with the shaver reason when ST lacks its case, so the null checks
            // skip only cases stored as null.
            if (Overridable)
            {
                if(RedressingMinSSPMinESP!=null)
                    status.FZRG(RedressingMinSSPMinESP.Status);
                if (RedressingMinSSPMaxESP != null)
                    status.FZRG(RedressingMinSSPMaxESP.Status);
                if (RedressingMaxSSPMinESP != null)
                    status.FZRG(RedressingMaxSSPMinESP.Status);
                if (RedressingMaxSSPMaxESP != null)
                    status.FZRG(RedressingMaxSSPMaxESP.Status);
            }
        }

        #region  Redressing计算
        protected override void BIV()
        {
            // All four calls share the same HG, WT, RMJT, QMJT and GMJT and differ only in the
            // start and end pair. The limit getters are evaluated here, so a change to an override
            // or to YUJT takes effect on the next run.
            LUJT.ST[RedressingType.MinSSPMinESP] = YIV(LUJT.HG, LUJT.WT, RMJT, QMJT, GMJT, MinStartOfShavingProfile.Value.EEW, MinEndOfShavingProfile.Value.EEW);
            LUJT.ST[RedressingType.MinSSPMaxESP] = YIV(LUJT.HG, LUJT.WT, RMJT, QMJT, GMJT, MinStartOfShavingProfile.Value.EEW, MaxEndOfShavingProfile.Value.EEW);
            LUJT.ST[RedressingType.MaxSSPMinESP] = YIV(LUJT.HG, LUJT.WT, RMJT, QMJT, GMJT, MaxStartOfShavingProfile.Value.EEW, MinEndOfShavingProfile.Value.EEW);
            LUJT.ST[RedressingType.MaxSSPMaxESP] = YIV(LUJT.HG, LUJT.WT, RMJT, QMJT, GMJT, MaxStartOfShavingProfile.Value.EEW, MaxEndOfShavingProfile.Value.EEW);
        }

        /// <summary>
        /// Built by VUV.YT from JMV.LT over RedressingType, with RedressingType.DesignedGear and
        /// null as the further arguments.
        /// </summary>
        protected override IEnumerable<RedressingType> ZIV => VUV.YT(JMV.LT<RedressingType>(), RedressingType.DesignedGear, null);
        #endregion

    }
    
}

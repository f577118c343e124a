/*
 * Abstract base for a shaving dynamics calculation that wraps a GOD<DT> data object, registers
 * itself on it as VT, and derives new and life shaver values, redressing sets, accuracy levels and
 * charts from it. Edits to the shaver, thickness step, life thickness or life tip diameter all go
 * through VUJT, which clears the redressings-calculated flag, may drop the cached simulation, and
 * raises VJU and a property change. The simulation is built lazily by YUJT and stays cached until
 * VUJT or BUJT clears it. CMJT rebuilds the redressing sets through the subclass BIV and sets the
 * flag that invalidReportableProperties reads.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.Gears.Manufacturing.Cylindrical.AxialAndPlungeShavingDynamics;
using CALLEMEX.Utility.Translation;
using System.Linq;
using Property = CALLEMEX.Utility.Property;

namespace CALLEMEX.Gears.Manufacturing.Cylindrical.ShaveForNoise
{
    [Description("Shaving Dynamics Calculation")]
    public abstract class BOD<DT> : ShavingDynamicsCalculation, ZSO
        where DT : OOD
    {
        /// <summary>
        /// Holds every input and result; its WT, BT, YT, TG, ST and ZT members are read and written
        /// throughout.
        /// </summary>
        private GOD<DT> data;
        private NSD simulation;
        private const int LifeRedressingCount = 10;
        private const int MaximumRedressingCount = 50;
        /// <summary>
        /// Raised from VUJT with the original sender and args, after the simulation reset decision.
        /// </summary>
        public System.EventHandler VJU;
        private WND accuracyISO6;
        private WND accuracyISO7;
        /// <summary>
        /// Set true only by CMJT and cleared by every VUJT call.
        /// </summary>
        private bool redressingsCalculated;

        protected BOD(GOD<DT> data)
        {
            this.data = data;
            // Registers this calculation on the data object it wraps.
            data.VT = this;
        }

        public void NUJT()
        {
            IOO();
            CMJT(TaskProgress.NullTaskProgress);
        }

        public bool OUJT { get => simulation == null; }

        /// <summary>
        /// Plain EventArgs is not an LOD, so it always drops the simulation; only LOD(false) keeps
        /// it, as the thickness setters and FMJT pass.
        /// </summary>
        public void VUJT(object sender, EventArgs args)
        {
            ZUJT = false;
            LOD changeArgs = args as LOD;
            if (changeArgs == null || changeArgs.TT)
            {
                simulation = null;
            }
            this.VJU?.Invoke(sender, args);
            this.onPropertyChanged();
        }

        [Property.ExpandableProperty("Accuracy Level ISO 7")]
        public WND AccuracyLevelISO7
        {
                // Takes the first redressing of each set: one level for HVD<DT>, four for the
                // other branch, which casts any other subclass to DVD<DT>. Every set needs at
                // least one redressing, and each read rebuilds the result.
                get
                {
                    NOD<DT> redressing;
                    List<double> levels = new List<double>();
                    if (this is HVD<DT>)
                    {
                        redressing = ((HVD<DT>)this).Redressing;
                        levels.Add(redressing.Redressings[0].FUJT.SAXT);
                    }
                    else
                    {
                        levels.Add(((DVD<DT>)this).RedressingMinSSPMinESP.Redressings[0].FUJT.SAXT);
                        levels.Add(((DVD<DT>)this).RedressingMinSSPMaxESP.Redressings[0].FUJT.SAXT);
                        levels.Add(((DVD<DT>)this).RedressingMaxSSPMinESP.Redressings[0].FUJT.SAXT);
                        levels.Add(((DVD<DT>)this).RedressingMaxSSPMaxESP.Redressings[0].FUJT.SAXT);
                    }
                    accuracyISO7 = new WND(WND.AccuracyType.ISO7, levels);
                    return accuracyISO7;
                }
        }

        [Property.ExpandableProperty("Accuracy Level ISO 6")]
        public WND AccuracyLevelISO6
        {
            // Built the same way as the ISO 7 level, differing only in the accuracy type.
            get
            {
                NOD<DT> redressing;
                List<double> levels = new List<double>();
                if (this is HVD<DT>)
                {
                    redressing = ((HVD<DT>)this).Redressing;
                    levels.Add(redressing.Redressings[0].FUJT.SAXT);
                }
                else
                {
                    levels.Add(((DVD<DT>)this).RedressingMinSSPMinESP.Redressings[0].FUJT.SAXT);
                    levels.Add(((DVD<DT>)this).RedressingMinSSPMaxESP.Redressings[0].FUJT.SAXT);
                    levels.Add(((DVD<DT>)this).RedressingMaxSSPMinESP.Redressings[0].FUJT.SAXT);
                    levels.Add(((DVD<DT>)this).RedressingMaxSSPMaxESP.Redressings[0].FUJT.SAXT);
                }

                accuracyISO6 = new WND(WND.AccuracyType.ISO6, levels);
                return accuracyISO6;
            }
        }

        public GOD<DT> LUJT => data;

        [SFL("Cutter Simulation Calculation Required")]
        public JOV WUJT
        {
            // A new operation is made on each read; running it builds the simulation through
            // RunSimulation.
            get => new BackgroundOperation("Run", RunSimulation) { DLQG = "Running Cutter Simulation Calculation" };
        }

        internal NSD YUJT
        {
            // Returns the cached simulation; otherwise null while LUJT.FG is null, else it is
            // built from the gear data, the current shaver and FG, then cached and announced.
            get
            {
                if (simulation != null)
                {
                    return simulation;
                }
                else if (LUJT.FG == null)
                {
                    return null;
                }
                else
                {
                    GBD shaver = LUJT.WT;
                    DZU gearData = LUJT.FG.BNL;
                    simulation = PZD.EGO<ASD>(gearData, shaver, LUJT.FG, FZD.EGO(gearData, gearData.JSFT));
                    this.onPropertyChanged();
                    return simulation;
                }
            }
        }

        /// <summary>
        /// Restores the shaver from LUJT.FG.PJET, so FG must be set; VUJT with plain EventArgs also
        /// clears the simulation.
        /// </summary>
        public void BUJT()
        {
            simulation = null;
            LUJT.WT = LUJT.FG.PJET;
            VUJT(this, new EventArgs());
        }

        public bool ZUJT { get => redressingsCalculated; private set => redressingsCalculated = value; }

        [Property.ExpandableProperty("Designed Gear")]
        public CSD DesignedGear { get => new CSD(LUJT.HG); }

        [Property.ExpandableProperty("Shaver")]
        public GBD Shaver
        {
            get
            {
                GBD result = LUJT.WT;
                // Each read keeps exactly one handler on the shaver, so one shaver change raises
                // VUJT once.
                result.Changed -= OnShaverChanged;
                result.Changed += OnShaverChanged;
                return result;
            }
        }

        /// <summary>
        /// Passes on plain EventArgs rather than the shaver's own args, so any shaver change drops
        /// the cached simulation.
        /// </summary>
        private void OnShaverChanged(object sender, EventArgs args)
        {
            VUJT(sender, new EventArgs());
        }

        /// <summary>
        /// Unlike the Shaver getter this attaches no handler; the next Shaver read subscribes the
        /// new shaver.
        /// </summary>
        public void HMJT(GBD shaver)
        {
            data.WT = shaver;
            VUJT(this, new EventArgs());
        }

        private GBD LifeShaver
        {
            get
            {
                // The life shaver is a copy of the new shaver with its tip diameter and normal
                // thickness replaced by the life values. Changes to it never reach data.WT. The
                // thickness is given as a value (RMJT: the user's or new less ten redressings).
                GBD value = GBD.OXJT(data.WT);
                value.HWO = Property.Overridable<double>.TGUG(data.BT);
                value.AEJT.WTXT.ROXT = RMJT.Value;
                return value;
            }
        }
        
        [Property.ExpandableProperty("Life Shaver")]
        public GBD LifeShaverForReporting
        {
            get => LifeShaver;
        }

        [SFL("Life Cutter Tip Diameter", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length)]
        public Property.Overridable<double> GMJT
        {
            // Each read refreshes the calculated value from EMJT before returning data.BT.
            get
            {
                data.BT.SetCalculatedValue(EMJT);
                return data.BT;
            }
            set
            {
                // A changed value is stored first so the validity check sees it; if invalid, the
                // previous value is restored and the throw leaves data.BT unchanged and no
                // notification raised.
                if (Property.Overridable<double>.TRGT(data.BT, value))
                {
                    Property.Overridable<double> previous = data.BT;
                    data.BT = value;
                    if (this.IsLifeTipDiameterValid())
                    {
                        VUJT(this, new EventArgs());
                    }
                    else
                    {
                        data.BT = previous;
                        throw new InvalidOperationException();
                    }
                }
            }
        }

        [SFL("New Cutter Tip Diameter", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length)]
        public Property.Overridable<double> DMJT
        {
            get
            {
                // Reads through Shaver, so this also subscribes OnShaverChanged; the calculated
                // part is NaN and not overridden.
                return new Property.Overridable<double>(Shaver.HWO, double.NaN, false);
            }
        }

        protected override void updateStatus(HAL status)
        {
            base.updateStatus(status);
            // When the life tip diameter check fails, the remaining checks are skipped.
            if (!IsLifeTipDiameterValid(status))
            {
                return;
            }
            // && binds tighter than ||, so TT is added when EBO differs and ZG holds for the two
            // MBO values, or when ZG holds for each MBO against 0.
            if (Shaver.EBO != DesignedGear.EBO && XBP.ZG(Shaver.MBO, DesignedGear.MBO) || XBP.ZG(Shaver.MBO, 0) && XBP.ZG(DesignedGear.MBO, 0))
            {
                status.ET(VOD.TT);
            }
            // The tip diameter is halved to a radius before the range test.
            if (!CGM.HU(Shaver, Shaver.XNV).ContainsStrictly(Shaver.HWO/2))
            {
                status.ET(VOD.GT);
            }
            // Counts redressings between new and life thickness: XNV 5.0, life 4.0, step 0.01
            // gives 100, over 50, so DT is added; the default life thickness gives exactly 10.
            // With a zero step, a positive difference gives infinity and an equal one NaN, which
            // fails the test.
            if ((Shaver.XNV - Property.OverridableBase<double>.TGUG(RMJT))/QMJT > 50)
            {
                status.ET(VOD.DT, 50.ToString());
            }
        }

        private bool IsLifeTipDiameterValid(HAL status = null)
        {
            // With no status given the checks fill a throwaway HAL, so only the boolean result
            // counts, as in the GMJT setter.
            HAL checkedStatus = status ?? new HAL();
            return !PXL.P(checkedStatus, this, x => x.GMJT).AT(x => x.DMJT, 0d);
        }

        protected DT MMJT(DT redressing, NOD<DT> redressingSet)
        {
            IReadOnlyList<DT> selected = redressingSet.SelectedRedressings;
            // Falls back to the first selected redressing, or the type's default when none are
            // selected.
            return redressing.TUJT ? redressing : selected.FirstOrDefault();
        }

        protected double EMJT
        {
            get
            {
                // Converts the new shaver's start of shaving to a gear diameter, finds the life
                // shaver radius that meets that radius, and doubles it; LifeShaver itself reads
                // data.BT for its tip diameter.
                YHE gearGeometry = CGM.WD(data.HG, (double)data.HG.XNV);
                double startOfShavingDiameter = 2d * gearGeometry.SA(NewCutterStartOfShaving.NSDT);
                ITM meshing = new NTM(data.HG, LifeShaver);
                double tipRadius = meshing.HIXT(startOfShavingDiameter / 2d);
                return tipRadius * 2;
            }
        }

        protected double JMJT(GBD shaver)
        {
            // Start of shaving is the meshing's YAXT for the designed gear HG against the given
            // shaver.
            ITM meshing = new NTM(data.HG, shaver);
            double startOfShaving = meshing.YAXT;
            return startOfShaving;
        }

        [SFL("Normal Tooth Thickness Reduction Between Redressings", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length)]
        public double QMJT
        {
            get => data.TG;
            set
            {
                // Only a real change notifies, and LOD(false) keeps the cached simulation.
                if (data.TG != value)
                {
                    data.TG = value;
                    VUJT(null, new LOD(false));
                }
            }
        }

        [SFL("Life Cutter Normal Thickness", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length)]
        public Property.Overridable<double> RMJT
        {
            get
            {
                // Default life thickness is the new thickness less ten steps: XNV 3.2 and step
                // 0.02 give 3.0.
                data.YT.SetCalculatedValue((double)Shaver.XNV - 10 * QMJT);
                return data.YT;
            }
            set
            {
                // Stores and notifies only when TRGT accepts the pair; the simulation is kept.
                if (Property.Overridable<double>.TRGT(data.YT, value))
                {
                    data.YT = value;
                    VUJT(null, new LOD(false));
                }
            }
        }

        [Property.ExpandableProperty("New Cutter Start of Shaving")]
        public STM NewCutterStartOfShaving
        {
            get
            {
                double startOfShaving = JMJT(data.WT);
                STM result = STM.EGO(data.HG, startOfShaving);
                return result;
            }
        }

        [Property.ExpandableProperty("Life Cutter Start of Shaving")]
        public STM LifeCutterStartOfShaving
        {
            get
            {
                double startOfShaving = JMJT(LifeShaver);
                STM result = STM.EGO(data.HG, startOfShaving);
                return result;
            }
        }

        [SFL("Adjusted Tip Diameter", MastaAPIUtility.UnitsAndMeasurements.MeasurementType.Length)]
        public List<double> KMJT => RedressingSettings.Select(AdjustedTipDiameter).ToList();

        public void CMJT(TaskProgress progress = null)
        {
            if (progress == null)
            {
                progress = TaskProgress.NullTaskProgress;
            }

            // Existing sets are checked with ContainsKey because none may exist before the first
            // run.
            foreach (RedressingType type in ZIV)
            {
                if (data.ST.ContainsKey(type))
                {
                    NOD<DT> redressing = data.ST[type];
                    redressing.Changed = BSO.DT(redressing.Changed, this);
                }
            }

            // Sets are rebuilt only when there is no shaver or its UOO flag is false; otherwise
            // the flag and sets stay as they are.
            if(data.WT == null || !data.WT.UOO)
            {
                BIV();

                // BIV must leave an entry for every ZIV type, since this loop indexes ST without a
                // check; each set's VUV.DG summary goes into ZT.
                foreach (RedressingType type in ZIV)
                {
                    NOD<DT> redressing = data.ST[type];
                    redressing.Changed = BSO.TT(redressing.Changed, this);
                    data.ZT[type] = VUV.DG(data.ST[type].Redressings);
                }

                ZUJT = true;
            }

            // Progress advances by one whether or not the sets were rebuilt.
            progress.IncrementProgress(1);
            this.onPropertyChanged();
        }

        public void BAV(GBD shaver)
        {
            // Sets the shaver without calling VUJT, so the flag and cached simulation are
            // untouched.
            data.WT = shaver;
            // A zero override is seeded as new thickness less ten steps, matching the RMJT
            // default.
            if (data.YT.OverrideValue == 0)
            {
                data.YT.OverrideValue = data.WT.XNV - 10 * QMJT;
            }
            data.BT.SetCalculatedValue(EMJT);
        }

        protected FFL<STM> FMJT(Property.Overridable<double> value, double calculatedValue, string description)
        {
            // Reading YUJT may build the simulation; the calculated value is refreshed only when
            // one exists.
            if (YUJT != null)
            {
                value.SetCalculatedValue(calculatedValue, description);
            }
            // The override item writes edits back into the passed overridable and notifies,
            // keeping the simulation.
            STM overrideItem = STM.RNXT(DesignedGear, value.OverrideValue, newValue => { value.OverrideValue = newValue; VUJT(null, new LOD(false)); });
            STM calculatedItem = STM.EGO(DesignedGear, value.CalculatedValue);
            FFL<STM> result = new FFL<STM>(overrideItem, calculatedItem, value.Overridden);
            // Toggling the item copies its CBRG flag into Overridden and notifies the same way.
            result.AU += (sender, args) =>
            {
                FFL<STM> item = sender as FFL<STM>;
                value.Overridden = item.CBRG;
                VUJT(null, new LOD(false));
            };
            return result;
        }

        /// <summary>
        /// Must fill data.ST for every type in ZIV before CMJT reattaches the sets.
        /// </summary>
        protected abstract void BIV();

        protected abstract NOD<DT> YIV(CSD gear, GBD shaver, double value1, double value2, double value3, double value4, double value5);

        protected abstract IEnumerable<RedressingType> ZIV { get; }

        [Property.NamedObjectList("Redressing Settings")]
        public abstract IReadOnlyList<IOD<DT>> RedressingSettings { get; }

        [SFL("Selected Redressing")]
        public abstract Property.ListWithSelectedItem<DT> CurrentSelectedRedressing { get; set; }

        protected override IEnumerable<System.Linq.Expressions.Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (System.Linq.Expressions.Expression<GXL> property in base.invalidReportableProperties)
                {
                    yield return property;
                }
                // With a simulation cached, the run operation and adjusted tip diameters are
                // listed.
                if (!OUJT)
                {
                    yield return () => WUJT;
                    yield return () => KMJT;
                }
                // Until CMJT has calculated the sets, both accuracy levels are listed.
                if (!ZUJT)
                {
                    yield return () => AccuracyLevelISO6;
                    yield return () => AccuracyLevelISO7;
                }
            }
        }

        public override string Name => "Shaving Dynamics Calculation";

        void ZSO.CallBack(object source)
        {
            // Only callbacks from redressing sets trigger a property change.
            if(source is NOD<DT>)
            {
                this.onPropertyChanged();
            }
        }

        private void RunSimulation(TaskProgress progress)
        {
            // Reading YUJT is what builds and caches the simulation; the local only forces the
            // read.
            NSD calculated = YUJT;
            this.onPropertyChanged();
        }

        // The gear-side counterparts of the shaver's redressing chart: for each redressing set, the
        // gear diameter that a shaver limit meets at each redressing (x) against the shaver's normal
        // thickness there (y).
        [SFL("Redressing Root Diameter Chart")]
        public UtilityGUI.Charts.Chart2dDefinition RedressingRootDiameterChart => RedressingDiameterChart("Gear Diameter at Shaver Tip", m => m.YAXT);

        [SFL("Redressing Start of Active Profile Chart")]
        public UtilityGUI.Charts.Chart2dDefinition RedressingStartActiveDiameterChart => RedressingDiameterChart("Gear Start of Active Profile", m => m.PAXT);

        [SFL("Redressing End of Active Profile Chart")]
        public UtilityGUI.Charts.Chart2dDefinition RedressingEndActiveDiameterChart => RedressingDiameterChart("Gear End of Active Profile", m => m.NAXT);

        /// <summary>
        /// QWO is halved to a radius for TIXT and the result doubled back to a diameter.
        /// </summary>
        [SFL("Redressing Form Chart")]
        public UtilityGUI.Charts.Chart2dDefinition RedressingFormChart => RedressingDiameterChart("Gear Diameter at Shaver Form", m => 2 * m.TIXT(m.QUJT.QWO / 2));

        private UtilityGUI.Charts.Chart2dDefinition RedressingDiameterChart(string name, Func<NTM, double> gearDiameter)
        {
            var chart = new UtilityGUI.Charts.Chart2dDefinition(name);
            // Types without a set in ST are skipped; each series is named by its type, one point
            // per redressing.
            foreach (RedressingType type in ZIV.Where(data.ST.ContainsKey))
            {
                chart.AddSeriesData(type.ToString(), data.ST[type].Redressings.Select(r => new UZP(gearDiameter(r.FUJT), r.FUJT.QUJT.XNV)).ToList());
            }
            return chart;
        }

        private double AdjustedTipDiameter(IOD<DT> setting)
        {
            // Offsets each setting's tip diameter by LUJT.XG: 100.0 plus 0.5 gives 100.5.
            return setting.HWO + LUJT.XG;
        }
        
        /// <summary>
        /// Change args whose TT flag tells VUJT whether to drop the cached simulation; true drops
        /// it.
        /// </summary>
        public sealed class LOD : EventArgs
        {
            private readonly bool resetSimulation;

            public LOD(bool resetSimulation)
            {
                this.resetSimulation = resetSimulation;
            }

            public bool TT => resetSimulation;
        }
    }
}

/*
 * Computes per-tooth pitch deviations for one flank of a worm-grinding process and exposes them as
 * chart and flank-summary properties. MSET fills a settings object from inherited state and runs
 * XLET for each index in the WGV.XSJG range on a progress-tracked loop. It then compares each
 * result with a reference value taken from CGM.WD at radius rW. ZAV drives MSET with the Z plane
 * held in VZET. Setting VZET validates the value, calls CIV, and refreshes the shared chart object
 * before the base change notification.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.Utility.Property;
using CALLEMEX.UtilityGUI.Charts;


namespace CALLEMEX
{
    [Description("Worm Grinding Process Pitch Calculation")]
    public sealed class SAD : KAD
    {
        public SAD(JID p) : base(p)
        {

		}

        protected override List<UZP> ZAV(bool iflank, TaskProgress tt)
        {
            return MSET(iflank, tt, this.VZET);
        }

        protected override FYP SAV(bool iflank, TaskProgress tt)
        {
            return new FYP();
        }


        public List<UZP> MSET(bool iflank, TaskProgress tt, double zc = 0)
        {
            var cs = new CalculationSettings();
            cs.p = this;
            cs.zc = zc;
            // rW is half of what CGM.RT returns for RIV. It is both the radius passed to JI and
            // the factor that scales each difference into a length.
            cs.rW = CGM.RT((EYM)RIV) / 2;
            cs.ISL = iflank ? this.DIV : this.UIV;
            // nm counts whole DSD steps from zc to ZSD, rounded down. For example, ZSD=10, zc=2.5
            // and DSD=3 give floor(2.5)=2, so both start angles are shifted by 2.
            var nm = (int)System.Math.Floor((ZSD - cs.zc) / DSD);
            var dbg = new Dictionary<int, QZP>();
            // isStart is set before the run; VYET hands it to the chart as OWET.
            isStart = true;
            var DSLL = new List<QZP>();
            // XSD picks which pair of inherited start values is offset by nm: ISD/ASD when set,
            // QLET/RLET otherwise.
            if (this.XSD)
            {
                cs.firstAngle = this.ISD + nm;
                cs.sangle = this.ASD + nm;
            }
            else
            {
                cs.firstAngle = QLET + nm;
                cs.sangle = RLET + nm;
            }
                

            var values = WGV.XSJG(0, (int)CGM.LG(RIV));
            var progressInfo =
                tt.CreateNewTask($"Calculating Pitch Modifications", values.Length, true, false, false);
            using (progressInfo)
            {
                // The body can run for several indices concurrently, so each result is stored in
                // dbg under a lock and keyed by its index rather than by completion order. The
                // loop below sorts by that key.
                OHV.GT.ET(values, (i, loopState) =>
                {
                    if (progressInfo.IsAborting)
                    {
                        loopState.Break();
                    }
                    QZP _detail;

                    XLET(i, cs.zc, cs.firstAngle, cs.sangle, cs.ISL, cs.rW, out _detail, false);
                    lock (DSLL)
                    {
                        DSLL.Add(_detail);
                        dbg[i] = _detail;
                    }

                    progressInfo.IncrementProgress(1);
                }, true);

            }



            var org = CGM.WD(RIV, RIV.XNV);
            var temp = org.JI(cs.rW);
            if (iflank)
            {
                // For iflank the reference point is mirrored in its first coordinate before its
                // PXET is read.
                temp = new UZP(-temp.QOA, temp.ROA);
            }
            var dif = temp.PXET;
            var diffs = new List<UZP>();
            foreach (var t2 in dbg.OrderBy(c => c.Key))
            {
                var t = t2.Value;
                var z = JZP.UG(ref t);

                double diffr;

                if (iflank)
                {
                    diffr = z - dif;
                }
                else
                {
                    diffr = dif - z;
                }

                // Each deviation is the difference scaled by rW. For example, rW=50, dif=0.1 and
                // z=0.1002 on iflank give 50×0.0002=0.01; the same values on the other flank give
                // -0.01.
                var diff = cs.rW * diffr;
                // The key is the loop index, so the returned list is in ascending index order.
                diffs.Add(new UZP(t2.Key, diff));
            }

            return diffs;
        }





        [SFL("Result Z Plane", MeasurementType.LENGTH)]
        public double VZET
        {
            get { return _resultsZPlane; }
            set
            {
                // The value must lie within ±JRV/2 of XVET.YAET.MFW. Out-of-range input throws
                // before anything is stored, so the previous value and dependent state stay as
                // they were.
                if (System.Math.Abs(value) > XVET.YAET.MFW.JRV / 2)
                {
                    throw new ArgumentException("Result Z Plane must between" +
                                                ((GFV)SCV.SD).TEQG(-XVET.YAET.MFW.JRV / 2, true) + " and " +
                                                ((GFV)SCV.SD).TEQG(XVET.YAET.MFW.JRV / 2, true));

                }

                _resultsZPlane = value;
                // CIV runs after the new value is stored and before listeners are notified.
                CIV();
                onPropertyChanged();
            }
        }

        public List<UZP> VWET => OSD;
        public List<UZP> LWET => NSD;
        // The simulation's achieved grades (UXD) hold this summary from its construction, so it
        // follows each calculation.
        protected override void onPropertyChanged()
        {
            _ = VYET;
            base.onPropertyChanged();
        }

        public SFD VYET
        {
            get
            {
                // Every access writes the current lists, fresh flank summaries and isStart into
                // the one shared SFD instance and returns that same object, so holders of it see
                // the update.
                modificationChart.VWET = VWET;
                modificationChart.LWET = LWET;
                modificationChart.PWET = PWET;
                modificationChart.NWET = NWET;
                modificationChart.OWET = isStart;
                return modificationChart;
            }
        }
        [ExpandableProperty("Right Flank")]
        public TFD PWET => new TFD(VWET, GXM, false);
        [ExpandableProperty("Left Flank")]
        public TFD NWET => new TFD(LWET, GXM, true);
        [RWV]
        [SFL("Pitch Modification Chart")]
        public Chart2dDefinition ESET
        {
            get
            {
                var ret = new Chart2dDefinition("Pitch Errors");
                ret.AddSeriesData("Left", NSD);
                ret.AddSeriesData("Right", OSD);
                ret.XAxis.Measurement = MeasurementType.TOOTH_INDEX;
                ret.XAxis.Title = "Tooth Index";
                ret.YAxis.Measurement = MeasurementType.LENGTH_VERY_SHORT;
                ret.YAxis.Title = "Deviations";
                ret.FillWidth = true;
                ret.DrawAsBarChart = true;
                // Each bar's tooltip is its ROA value formatted through the SCV.SU unit.
                ret.SetPerBarTooltipsForSeries("Left", NSD.Select(c => ((GFV)SCV.SU).TEQG(c.ROA, true)));
                ret.SetPerBarTooltipsForSeries("Right", OSD.Select(c => ((GFV)SCV.SU).TEQG(c.ROA, true)));

                return ret;
            }
        }

        protected override IEnumerable<Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (var property in base.invalidReportableProperties)
                {
                    yield return property;
                }
                // When RIV or either result list is missing, the chart and both flank summaries
                // are also reported invalid, since each of them reads those lists.
                if (RIV == null || NSD == null || OSD == null)
                {
                    yield return () => ESET;
                    yield return () => NWET;
                    yield return () => PWET;
                }
            }
        }

        private double _resultsZPlane;
        private bool isStart;
        private readonly SFD modificationChart = new SFD();

        /// <summary>
        /// Bundles the per-run inputs that MSET passes unchanged to XLET for every index.
        /// </summary>
        private class CalculationSettings
        {
            public double zc;
            public int firstAngle;
            public int sangle;
            public List<GSM> ISL;
            public double rW;
            public SAD p;
        }
    }
}

/*
 * Computes the tooth profile deviations left by the hobbing process for one flank at a chosen Z
 * plane, and shows them as two flank charts and two per-flank summaries. CSET samples radii across
 * the evaluation range, evaluates each through XLET, then sorts the points and shifts them so that
 * the point at radius GXM.YDL / 2 reads zero. The stored left and right lists (NSD, OSD) feed the
 * charts, the DFD summaries and one shared HXD wrapper, which is refreshed on every property
 * change. Changing the Z plane or the band count calls CIV before the change notification.
 */
namespace CALLEMEX
{
    using System;

    using System.Collections.Generic;

    using System.ComponentModel;

    using System.Linq;


    using CALLEMEX.Gears.GearDesigns.Cylindrical;


    using CALLEMEX.MastaAPIUtility;


    using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;

    using CALLEMEX.MathUtility;

    using CALLEMEX.Utility.Property;

    using CALLEMEX.Utility.Report;

    using CALLEMEX.UtilityGUI.Charts;

    [DescriptionAttribute("Hobbing Process Profile Calculation")]

    public sealed class YPD : MPD
    {
        private double resultZPlane;
        private DoubleRange evaluationRange;
        private DoubleRange mappedRange;
        private bool isCalculated;
        private int numberOfProfileBands = 60;
        private CylindricalGearProfileMeasurementType chartDisplayMethod = CylindricalGearProfileMeasurementType.Radius;
        /// <summary>
        /// One instance is kept for the object's lifetime; OYET overwrites its members instead of
        /// replacing it, so anything holding the reference sees later updates.
        /// </summary>
        private readonly HXD ProfileBandsWrapper = new HXD();
        public YPD(TND process) : base(process) { }
        public YPD(TND process, int first, int second) : base(process, first, second) { }
        /// <summary>
        /// Evaluates the last tooth (index FYET - 1) at the current Result Z Plane rather than at
        /// zero.
        /// </summary>
        protected override List<UZP> ZAV(bool isLeftFlank, TaskProgress progress) { return CSET(this.XVET.FYET - 1, isLeftFlank, progress, this.VZET); }
        /// <summary>
        /// Returns an empty FYP, so this calculation contributes no data through SAV.
        /// </summary>
        protected override FYP SAV(bool isLeftFlank, TaskProgress progress) { return new FYP(); }

        [RWV]
        [SFL("Left Flank Profile Modification Chart", new UVL[] { })]
        public Chart2dDefinition QSET
        {
            get
            {
                var Result = new Chart2dDefinition("Left Flank Profile Errors");
                var dataTT = this.NSD.Select(P => new UZP(P.ROA, P.QOA)).ToList();
                Result.XAxis.Measurement = (MeasurementType)59;
                Result.XAxis.Title = "Deviations";
                Result.FillWidth = true;
                // Only the left chart inverts its X axis; the right chart keeps the default
                // direction.
                Result.XAxis.DoesAxisNeedToBeInverted = true;
                return this.FillChart(Result, Tuple.Create("Left", dataTT));
            }
        }

        [RWV]
        [SFL("Right Flank Profile Modification Chart", new UVL[] { })]
        public Chart2dDefinition JSET
        {
            get
            {
                var Result = new Chart2dDefinition("Right Flank Profile Errors");
                var dataGT = this.OSD.Select(P => new UZP(P.ROA, P.QOA)).ToList();
                Result.XAxis.Measurement = (MeasurementType)59;
                Result.XAxis.Title = "Deviations";
                Result.FillWidth = true;
                return this.FillChart(Result, Tuple.Create("Right", dataGT));
            }
        }

        private Chart2dDefinition FillChart(Chart2dDefinition chart, params Tuple<string, List<UZP>>[] series)
        {
            // The axis title and unit follow FSET: angle for roll angle, length for every other
            // measurement type.
            chart.YAxis.Title = JMV.ZT(this.FSET);
            if (this.FSET == CylindricalGearProfileMeasurementType.RollAngle) { chart.YAxis.Measurement = MeasurementType.Angle; }
            else { chart.YAxis.Measurement = MeasurementType.Length; }
            // Every point passes through ToChartPoint, so the plotted values depend on FSET at the
            // moment the chart is read.
            foreach (var X in series) { chart.AddSeriesData(X.Item1, X.Item2.Select(this.ToChartPoint)); }
            return chart;
        }

        [SFL("Result Z Plane", MeasurementType.Length, new UVL[] { })]
        public double VZET
        {
            get
            {
                return this.resultZPlane;
            }
            set
            {
                // The accepted range is symmetric about zero, half of JRV on each side: with JRV =
                // 40, a value of 20 passes and 20.5 throws, leaving the stored plane unchanged.
                if (Math.Abs(value) > this.XVET.YAET.MFW.JRV / 2.0) { throw new ArgumentException("Result Z Plane must between" + ((GFV)SCV.SD).TEQG(-this.XVET.YAET.MFW.JRV / 2.0, true) + " and " + ((GFV)SCV.SD).TEQG(this.XVET.YAET.MFW.JRV / 2.0, true)); }
                this.resultZPlane = value;
                this.CIV();
                this.onPropertyChanged();
            }
        }

        [SFL("Number of Profile Bands", new UVL[] { })]
        public int JVET
        {
            get
            {
                return numberOfProfileBands;
            }
            set
            {
                // Any int is accepted; the value only takes effect the next time CSET runs, where
                // it sets the grid and the progress task size.
                numberOfProfileBands = value;
                this.CIV();
                this.onPropertyChanged();
            }
        }

        /// <summary>
        /// A convenience overload with no progress reporting and the Z plane fixed at 0, not VZET.
        /// </summary>
        public List<UZP> KSET(int toothIndex, bool isLeftFlank) { return this.CSET(toothIndex, isLeftFlank, TaskProgress.NullTaskProgress); }
        /// <summary>
        /// Also records the evaluation and mapped ranges and sets isCalculated, which PWET, NWET
        /// and OYET read later, so those reflect the most recent call.
        /// </summary>
        public List<UZP> CSET(int toothIndex, bool isLeftFlank, TaskProgress progress, double zPlane = 0)
        {
            evaluationRange = new DoubleRange(this.BHU, this.WUU);
            mappedRange = new GMM(this.RIV, evaluationRange).DT;
            isCalculated = true;
            var results = new List<UZP>();
            // Math.Floor rounds toward negative infinity: ZSD = 10, zPlane = 0, DSD = 3 gives 3,
            // while ZSD = -1, zPlane = 0, DSD = 2 gives -1 rather than 0.
            int offset = (int)Math.Floor((this.ZSD - zPlane) / this.DSD);
            int startIndex, endIndex;
            // XSD picks which index pair bounds the evaluation; both pairs are shifted by the same
            // offset.
            if (this.XSD) { startIndex = this.ISD + offset; endIndex = this.ASD + offset; }
            else { startIndex = this.QLET + offset; endIndex = this.RLET + offset; }
            var flankData = isLeftFlank ? this.DIV : this.UIV;
            var radii = evaluationRange.GriddedValues(numberOfProfileBands, false).ToList();
            // The maximum of the mapped range is appended as one extra sample after the gridded
            // radii.
            radii.Add(mappedRange.Max);
            using (TaskProgress task = progress.CreateNewTask("Calculating Profile Modifications", numberOfProfileBands, true, false, false))
            {
                OHV.GT.ET<double>(radii, (radius, loopState) =>
                {
                    if (task.IsAborting) { loopState.Break(); }
                    var point = this.XLET(toothIndex, zPlane, startIndex, endIndex, flankData, radius, out QZP _, false);
                    // The list is locked because the loop body may run concurrently; insertion
                    // order is therefore not radius order, and the later sort by QOA restores a
                    // fixed order.
                    lock (results) { results.Add(point); }
                    task.IncrementProgress(1);
                }, true);
            }
            // Half of GXM.YDL gives the reference radius whose deviation becomes zero after the
            // shift.
            double edgeRadius = this.GXM.YDL / 2.0;
            var edgePoint = this.XLET(toothIndex, zPlane, startIndex, endIndex, flankData, edgeRadius, out QZP _, false);
            double reference = 0.0;
            // If that evaluation yields NaN, the reference stays 0 and the edge point is left out,
            // so the values are returned unshifted.
            if (!double.IsNaN(edgePoint.ROA)) { reference = edgePoint.ROA; results.Add(edgePoint); }
            var ordered = results.OrderByDescending(point => point.QOA).ToList();
            // Example: a reference of 0.004 turns a deviation of 0.010 into 0.006, and the edge
            // point itself into 0.
            var shifted = ordered.Select(point => new UZP(point.QOA, point.ROA - reference)).ToList();
            return shifted;
        }

        [SFL("Chart Display Method", (MeasurementType)56, new UVL[] { })]
        public CylindricalGearProfileMeasurementType FSET
        {
            get
            {
                return this.chartDisplayMethod;
            }
            set
            {
                // This setter only notifies and does not call CIV; the charts and ToChartPoint
                // read this value each time they are built.
                this.chartDisplayMethod = value;
                this.onPropertyChanged();
            }
        }

        /// <summary>
        /// The right flank maps to OSD and the left to NSD, matching the flags passed to DFD below.
        /// </summary>
        public List<UZP> WWET { get { return this.OSD; } }
        public List<UZP> YWET { get { return this.NSD; } }

        [ExpandablePropertyAttribute("Right Flank", new UVL[] { })]
        public DFD PWET { get { return new DFD(this.WWET, this.GXM, false, this.mappedRange, evaluationRange); } }
        [ExpandablePropertyAttribute("Left Flank", new UVL[] { })]
        public DFD NWET { get { return new DFD(this.YWET, this.GXM, true, this.mappedRange, evaluationRange); } }

        /// <summary>
        /// Refreshes one shared wrapper on each read, so every caller sees the same object holding
        /// the latest lists.
        /// </summary>
        // The simulation's achieved grades (UXD) hold this summary from its construction, so it
        // follows each calculation.
        protected override void onPropertyChanged()
        {
            _ = OYET;
            base.onPropertyChanged();
        }

        public HXD OYET
        {
            get
            {
                this.ProfileBandsWrapper.WWET = WWET;
                this.ProfileBandsWrapper.YWET = YWET;
                this.ProfileBandsWrapper.PWET = PWET;
                this.ProfileBandsWrapper.NWET = NWET;
                // OWET mirrors isCalculated, which stays false until CSET has run at least once
                // and is never reset afterwards.
                this.ProfileBandsWrapper.OWET = this.isCalculated;
                return this.ProfileBandsWrapper;
            }
        }

        protected override IEnumerable<System.Linq.Expressions.Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (var property in base.invalidReportableProperties) { yield return property; }
                // If any of RIV, NSD or OSD is null, both charts and both flank summaries are
                // reported invalid along with the base entries.
                if (this.RIV == null || this.NSD == null || this.OSD == null)
                {
                    yield return () => QSET;
                    yield return () => JSET;
                    yield return () => NWET;
                    yield return () => PWET;
                }
            }
        }
        /// <summary>
        /// QOA becomes the first component, and ROA is converted with CGM.AD for the geometry GXM
        /// and the chosen FSET.
        /// </summary>
        private UZP ToChartPoint(UZP P) { return new UZP(P.QOA, CGM.AD(this.GXM, P.ROA, this.FSET)); }
    }
}

/*
 * Computes worm grinding profile modifications for each flank at one sample plane along the gear
 * axis, and presents them as charts and as summaries. CSET samples contact results over a grid of
 * radii, references them to the value at GXM.YDL/2, and sorts them by QOA. It also stores each
 * flank's curve minus that flank's OUGT.NQAT term, for charting. The properties for the sample
 * plane and the band count call CIV and notify. Each notification refreshes the shared HXD summary
 * first.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CALLEMEX.Gears.GearDesigns.Cylindrical;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility.Property;
using CALLEMEX.UtilityGUI.Charts;


namespace CALLEMEX
{
	[Description("Worm Grinding Process Profile Calculation")]

    public sealed class WormProfileModification: KAD
	{
        private double resultZPlane;
        private DoubleRange radialRange;
        private DoubleRange evaluatedRange;
        private bool profileCalculated;
        private int numberOfProfileBands = 50;
        private CylindricalGearProfileMeasurementType chartDisplayMethod = CylindricalGearProfileMeasurementType.Radius;
        private readonly HXD results = new HXD();
        private List<UZP> leftFlankProfile = new List<UZP>();
        private List<UZP> rightFlankProfile = new List<UZP>();

		public WormProfileModification(JID sim) : base(sim)
		{

		}



        /// <summary>
        /// Evaluates at the last z index (FYET - 1), on the plane set by VZET.
        /// </summary>
        protected override List<UZP> ZAV(bool leftFlank, TaskProgress task)
        {
            return CSET(XVET.FYET - 1, leftFlank, task, VZET);
        }

        /// <summary>
        /// Returns an empty FYP regardless of the flank.
        /// </summary>
        protected override FYP SAV(bool leftFlank, TaskProgress task)
        {
            return new FYP();
        }


		[RWV]
		[SFL("Right Flank Profile Modification Chart")]
		public Chart2dDefinition JSET
		{
			get
			{
				var chart = new Chart2dDefinition("Right Flank Profile Errors") { XAxis = { Measurement = MeasurementType.Hardness, Title = "Deviations" }, FillWidth = true };
                // Swaps the two coordinates, so the deviation comes first and the profile position
                // second.
                var right = rightFlankProfile.Select(x => new UZP(x.ROA, x.QOA)).ToList();
				return AddProfileChart(chart, Tuple.Create("Right", right));
			}

		}

		
		[RWV]
		[SFL("Left Flank Profile Modification Chart")]
		public Chart2dDefinition QSET
		{
			get
			{
				// The X axis is inverted for the left flank only, so the two charts mirror each
				// other.
				var chart = new Chart2dDefinition("Left Flank Profile Errors") { XAxis = { DoesAxisNeedToBeInverted = true, Measurement = MeasurementType.Hardness, Title = "Deviations" }, FillWidth = true };
				var left = leftFlankProfile.Select(x=>new UZP(x.ROA, x.QOA)).ToList();
                return AddProfileChart(chart, Tuple.Create("Left", left));
			}

		}

        Chart2dDefinition AddProfileChart(Chart2dDefinition chart, params Tuple<string, List<UZP>>[] avalues)
        {
            // The Y axis follows FSET: degrees for roll angle, a linear size for every other
            // measure.
            chart.YAxis.Title = JMV.ZT(FSET);
            if (FSET == CylindricalGearProfileMeasurementType.RollAngle)
            {
                chart.YAxis.Measurement = MeasurementType.DegreesAngle;
            }
            else
            {
                chart.YAxis.Measurement = MeasurementType.LinearSize;
            }
            foreach (var val in avalues)
            {
                // ChangeType keeps the deviation and converts the position to the FSET measure.
                chart.AddSeriesData(val.Item1, val.Item2.Select(ChangeType));
            }
            return chart;
        }

       
        [SFL("Result Z Plane", MeasurementType.LinearSize)]
        public double VZET
        {
            get
            {
                return resultZPlane;
            }
            set
            {
                // Allows up to half of JRV either side of zero; for JRV = 40, values from -20 to
                // 20 pass and 20.5 throws.
                if (Math.Abs(value) > XVET.YAET.MFW.JRV / 2)
                {
                    throw new System.ArgumentException("Result Z Plane must between" + SCV.SD.TEQG(-XVET.YAET.MFW.JRV / 2, true) + " and " + SCV.SD.TEQG(XVET.YAET.MFW.JRV / 2, true));
                }
                resultZPlane = value;
                // CIV runs before the notification, after the new plane is stored.
                CIV();
                onPropertyChanged();
            }
        }
		

        [SFL("Number of Profile Bands")]
        public int JVET
        {
            get { return numberOfProfileBands; }
            set
            {
                numberOfProfileBands = value;
                CIV();
                onPropertyChanged();
            }
        }

        public List<UZP> KSET(int zIndex, bool leftFlank)
        {
            return CSET(zIndex, leftFlank, TaskProgress.NullTaskProgress);
        }



        public List<UZP> CSET(int zIndex, bool leftFlank, TaskProgress TP, double sampleZPlane = 0)
        {
            // Sets the ranges that PWET and NWET use, so these properties depend on CSET having
            // run.
            radialRange = new DoubleRange(BHU, YDU);
            evaluatedRange = new GMM(RIV, radialRange).DT;
            profileCalculated = true;

            var rho = new List<UZP>();

            // The plane offset in whole DSD steps, rounded down: with ZSD = 10, a sample plane of
            // 0 and DSD = 3, step = 3; with ZSD = -1, floor(-0.33) gives -1.
            int step = (int)Math.Floor((ZSD - sampleZPlane) / DSD);
            int first, last;
            // XSD chooses which pair of bounds, ISD/ASD or QLET/RLET, the step shifts.
            if (XSD)
            {
                first = ISD + step;
                last = ASD + step;
            }
            else
            {
                first = QLET + step;
                last = RLET + step;
            }
            var contacts = leftFlank ? DIV : UIV;

            var radii = radialRange.GriddedValues(numberOfProfileBands, false).ToList();
            // Appends the top of the evaluated range so the profile reaches it, besides the grid
            // points.
            radii.Add(evaluatedRange.Max);

            using (var task = TP.CreateNewTask("Calculating Profile Modifications", numberOfProfileBands, true, false, false))
            {
                OHV.GT.ET<double>(radii, (radius, state) =>
                {
                    if (task.IsAborting)
                    {
                        // Breaks when the task is aborting; radii not yet processed are left out
                        // of rho.
                        state.Break();
                    }
                    var latest = XLET(zIndex, sampleZPlane, first, last, contacts, radius, out _, false);
                    // The body adds results from a shared delegate, so it locks the list.
                    lock (rho)
                    {
                        rho.Add(latest);
                    }
                    task.IncrementProgress(1);
                }, true);
            }

            // The point at GXM.YDL/2 sets the reference; if its ROA is NaN, the reference stays 0
            // and the point is not added.
            var p = XLET(zIndex, sampleZPlane, first, last, contacts, GXM.YDL / 2, out _, false);
            double tip_modification = 0;
            if (!double.IsNaN(p.ROA))
            {
                    tip_modification = p.ROA;
                    rho.Add(p);
            }

            // Sorting restores order by QOA, descending, whatever order the points were added in.
            var rho_sorted = rho.OrderByDescending(x => x.QOA).ToList();

            // Each value is taken relative to the reference: ROA 0.005 with a reference of 0.002
            // gives 0.003.
            List<UZP> modificationProfile = rho_sorted.Select(x => new UZP(x.QOA, x.ROA - tip_modification)).ToList();

            if (leftFlank)
            {
                var flank = GXM.IKL.OEAT;
                // The stored chart curve also subtracts the flank's OUGT.NQAT term at each
                // position; the returned list does not.
                leftFlankProfile = modificationProfile.Select(x => new UZP(x.QOA, x.ROA - flank.OUGT.NQAT(x.QOA))).ToList();
            }
            else
            {
                var flank = GXM.IKL.LEAT;
                rightFlankProfile = modificationProfile.Select(x => new UZP(x.QOA, x.ROA - flank.OUGT.NQAT(x.QOA))).ToList();
            }
                
            return modificationProfile;
        }



        [SFL("Chart Display Method", MeasurementType.Number)]
        public CylindricalGearProfileMeasurementType FSET
        {
            get
            {
                return chartDisplayMethod;
            }
            set
            {
                chartDisplayMethod = value;
                onPropertyChanged();
            }
        }

        public List<UZP> WWET
        {
            get
            {
                // Right-flank results; WWET feeds PWET and the right-flank reporting.
                return OSD;
            }
        }
        public List<UZP> YWET
        {
            get
            {
                return NSD;
            }
        }
        [ExpandableProperty("Right Flank")]
        public DFD PWET
        {
            get {
                // A new summary on every read, built from the ranges CSET last set; false marks
                // the right flank.
                return new DFD(WWET, GXM, false, evaluatedRange, radialRange); }
        }

        [ExpandableProperty("Left Flank")]
        public DFD NWET
        {
            get {
                return new DFD(YWET, GXM, true, evaluatedRange, radialRange); }
        }

        // The simulation's achieved grades (UXD) hold this summary from its construction, so it
        // follows each calculation.
        protected override void onPropertyChanged()
        {
            // Refreshes the shared summary before listeners are notified, so they read current
            // values.
            _ = OYET;
            base.onPropertyChanged();
        }

        public HXD OYET
        {
            get
            {
                // Updates and returns the same HXD instance each time, so existing holders see the
                // new values.
                results.WWET = WWET;
                results.YWET = YWET;
                results.PWET = PWET;
                results.NWET = NWET;
                results.OWET = profileCalculated;
                return results;
            }
        }

        private UZP ChangeType(UZP point)
        {
            return new UZP(point.QOA, CGM.AD(GXM, point.ROA, FSET));
        }


		#region Reportable Stuff

		protected override IEnumerable<System.Linq.Expressions.Expression<GXL>> invalidReportableProperties
		{
			get
			{
                foreach (var property in base.invalidReportableProperties)
                {
                    yield return property;
                }
                // If RIV or either flank's results are null, both charts and both flank summaries
                // are reported as invalid.
                if (RIV == null || NSD == null || OSD == null)
                {
				    yield return () => QSET;
				    yield return () => JSET;
                    yield return () => NWET;
 				    yield return () => PWET;
                }
			}

		}

		#endregion
	}



}

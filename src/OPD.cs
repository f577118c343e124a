/*
 * Computes a pitch deviation for each tooth of the hobbing simulation at one axial plane. ZAV
 * passes the Result Z Plane (VZET) to MSET, which runs XLET for every tooth id in parallel, keeps
 * the resulting faces keyed by tooth, and then turns each face's angle into an arc-length
 * deviation from a reference angle. The right and left lists (OSD, NSD) feed the bar chart, the
 * per-flank TFD wrappers and the SFD summary. Setting VZET checks its range, calls CIV and then
 * onPropertyChanged, which refreshes the summary.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using CALLEMEX.MastaAPIUtility;
using CALLEMEX.MastaAPIUtility.UnitsAndMeasurements;
using CALLEMEX.MathUtility;
using CALLEMEX.UtilityGUI.Charts;
using CALLEMEX.Utility.Property;

namespace CALLEMEX
{
	/// <summary>
	/// Calculates the pitch modifications of the hobbing process.
	/// </summary>
	[Description("Hobbing Process Pitch Calculation")]
	public sealed class OPD : MPD
	{
		#region Constructors

		#region Constructors

		/// <summary>
		/// Default constructor for <see cref="OPD"/>
		/// </summary>
		/// <param name="analysis">Reference to the owner planetary stage analysis</param>
		public OPD(TND analysis) : base(analysis)
		{
			// Do nothing
		}

		/// <summary>
		/// Constructor using a reference index and a grid value.
		/// </summary>
		/// <param name="analysis">The parent analysis object</param>
		/// <param name="reference">Index into reference profile/lead arrays</param>
		/// <param name="gridValue">Value to use for circular grid scanning</param>
		public OPD(TND analysis, int reference, int gridValue)
			: base(analysis, reference, gridValue)
		{
			// Do nothing
		}
		#endregion

		#endregion

		#region Properties
        /// <summary>
        /// The one SFD instance is updated in place on each VYET read, so anything holding it sees
        /// the latest values.
        /// </summary>
        private readonly SFD summaryData = new SFD();
        private double resultZPlane;
        /// <summary>
        /// Set at the start of MSET, before any tooth is calculated, so it stays true even if the
        /// task aborts.
        /// </summary>
        private bool hasBeenCalculated;

		/// <inheritdoc />
		protected override List<UZP> ZAV(bool performCalculationOnOppositeFlank,
			TaskProgress progress)
		{
			return MSET(performCalculationOnOppositeFlank, progress, VZET);
		}

		/// <inheritdoc />
		protected override FYP SAV(bool performCalculationOnOppositeFlank,
			TaskProgress progress)
		{
			// This calculation produces no profile data, so an empty FYP is returned.
			return new FYP();
		}

		/// <summary>
		/// Gets the chart of the pitch modification
		/// </summary>
		[SFL("Pitch Modification Chart", new UVL[] { })]
		[RWV]

		public Chart2dDefinition ESET
		{
			get
			{
                var graph = new Chart2dDefinition("Pitch Errors");
                graph.AddSeriesData("Left", NSD);
                graph.AddSeriesData("Right", OSD);
				graph.XAxis.Measurement = MeasurementType.Uncategorized;
				graph.XAxis.Title = "Tooth Index";
				graph.YAxis.Measurement = MeasurementType.Distance;
				graph.YAxis.Title = "Deviations";
				graph.FillWidth = true;
				graph.DrawAsBarChart = true;
				// Tooltips are listed in the same order as the NSD series so each bar gets its own
				// formatted deviation.
				graph.SetPerBarTooltipsForSeries("Left", NSD.Select(x => ((GFV)SCV.SU).TEQG(x.ROA, true)));
				graph.SetPerBarTooltipsForSeries("Right", OSD.Select(x => ((GFV)SCV.SU).TEQG(x.ROA, true)));
				return graph;
			}
		}

        // The simulation's achieved grades (UXD) hold this summary from its construction, so it
        // follows each calculation.
        protected override void onPropertyChanged()
        {
            // Reading VYET copies the current lists and flank wrappers into summaryData before
            // listeners are notified.
            _ = VYET;
            base.onPropertyChanged();
        }

        public SFD VYET
	    {
	        get
	        {
                summaryData.VWET = VWET;
                summaryData.LWET = LWET;
                // PWET and NWET build new TFD objects on each read.
                summaryData.PWET = PWET;
                summaryData.NWET = NWET;
                summaryData.OWET = hasBeenCalculated;

                return summaryData; }
	    }

	    public List<UZP> VWET
		{
			get { return OSD; }
		}

		public List<UZP> LWET
		{
			get { return NSD; }
		}

        [ExpandableProperty("Right Flank", new UVL[] { })]
		public TFD PWET
		{
			get
			{
                return new TFD(VWET, GXM, false);
			}
		}

        [ExpandableProperty("Left Flank", new UVL[] { })]
		public TFD NWET
		{
			get
			{
                return new TFD(LWET, GXM, true);
			}
		}

		[SFL("Result Z Plane", MeasurementType.Length, new UVL[] { })]
		public double VZET
        {
            get { return resultZPlane; }
            set
            {
                // The plane must lie within half of JRV either side of zero: with JRV 20, values
                // from -10 to 10 pass, and 10 itself is allowed.
                if (Math.Abs( value ) > XVET.YAET.MFW.JRV / 2d)
                    throw new ArgumentException( "Result Z Plane must between" + ((GFV)SCV.SD).TEQG( -XVET.YAET.MFW.JRV / 2d, true ) + " and " +
                                                 ((GFV)SCV.SD).TEQG( XVET.YAET.MFW.JRV / 2d, true ) );
				resultZPlane = value;
				// CIV runs before the change notification, so listeners see the updated state.
				CIV();
				onPropertyChanged();
			}
		}

        public List<UZP> MSET(bool flank, TaskProgress progress, double zPlane = 0)
		{
			double head = zPlane;
			// The radius is half the value CGM.RT returns for RIV.
			double radius = CGM.RT(RIV) / 2d;
			var lines = flank ? DIV : UIV;

			// Determine the (first & last) indices to use
			int index = (int) Math.Floor((ZSD - head) / DSD);

			var map = new Dictionary<int, QZP>();
		    hasBeenCalculated = true;
			var faceList = new List<QZP>();

			// index shifts both bounds: with ZSD 5, head 0 and DSD 2 it is floor(2.5) = 2. XSD
			// selects ISD/ASD rather than QLET/RLET as the base pair.
			int firstIndex, lastIndex;
		    if ( XSD )
		    {
		        firstIndex = ISD + index;
		        lastIndex = ASD + index;
		    }
		    else
		    {
		        firstIndex = QLET + index;
		        lastIndex = RLET + index;
		    }

		    var toothIds = WGV.XSJG( 0, (int) CGM.LG( RIV ) );
		    var deviations = new List<UZP>();

			using (var task = progress.CreateNewTask("Calculating Pitch Modifications", toothIds.Length, true, false, false))
			{
				OHV.GT.ET(toothIds,  (id, state) =>
				{
					if (task.IsAborting)
					{
						state.Break();
					}

					XLET(id, head, firstIndex, lastIndex, lines, radius, out var faces, false);

					// The loop body runs concurrently, so both collections are guarded; a repeated
					// id would overwrite its map entry.
					lock (faceList)
					{
						faceList.Add(faces);
						map[ id ] = faces;
					}

					task.IncrementProgress(1);
				}, true);
			}

            var range = CGM.WD(RIV, RIV.XNV);
			var start = range.JI(radius);
			
			if (flank)
			{
				// For the flank selected by true, the start point is rebuilt with QOA negated and
				// moved to the first argument.
				start = new UZP(-start.QOA, start.ROA);
			}

			var referenceAngle = start.PXET;

			// Ordering by key sorts the output by tooth id whatever order the parallel loop
			// finished in.
			foreach (var e in map.OrderBy(x => x.Key))
			{
				QZP faces = e.Value;

				double angle = JZP.UG(ref faces);


				// The subtraction is reversed between flanks, so each flank's deviation is signed
				// from its own side.
				double angleDifference;
				if (flank)
				{
					angleDifference = angle - referenceAngle;
				}
				else
				{
					angleDifference = referenceAngle - angle;
				}

				// Turns the angle difference into arc length: radius 50 with a difference of 0.001
				// gives 0.05.
				double deviation = radius * angleDifference;
				deviations.Add(new UZP(e.Key, deviation));
			}
			return deviations;
		}

        protected override IEnumerable<System.Linq.Expressions.Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (var property in base.invalidReportableProperties)
                {
                    yield return property;
                }

                // Charts and flank wrappers are reported invalid unless RIV, NSD and OSD are all
                // set.
                if (RIV != null && NSD != null && OSD != null)
                {
                    yield break;
                }

                yield return () => ESET;
                yield return () => NWET;
                yield return () => PWET;
            }
        }

        #endregion

	}
}

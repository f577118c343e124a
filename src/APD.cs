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
	/// Calculates the lead modifications of the hobbing process.
	/// </summary>
	[Description("Hobbing Process Lead Calculation")]
	public sealed class APD : MPD
	{
		#region Constructors

		/// <summary>
		/// Default constructor for <see cref="APD"/>
		/// </summary>
		/// <param name="analysis">Reference to the owner planetary stage analysis</param>
		public APD(TND analysis) : base(analysis)
		{
			// Do nothing
		}

		/// <summary>
		/// Constructor using a reference index and a grid value.
		/// </summary>
		/// <param name="analysis">The parent analysis object</param>
		/// <param name="reference">Index into reference profile/lead arrays</param>
		/// <param name="gridValue">Value to use for circular grid scanning</param>
		public APD(TND analysis, int reference, int gridValue)
			: base(analysis, reference, gridValue)
		{
			// Do nothing
		}
		#endregion

		#region Properties
        
        private DoubleRange RotationRange;
        private DoubleRange faceWidthRange;
        private bool hasBeenCalculated;
	    private int leadBandCount = 40;
	    private List<QZP> calculatedFaces = new List<QZP>();
	    private Overridable<double> leadRadius = new Overridable<double>();
	    private readonly ZFD summaryData = new ZFD();

		/// <inheritdoc />
		protected override List<UZP> ZAV(bool performCalculationOnOppositeFlank,
			TaskProgress progress)
		{
			// Uses XVET.FYET - 1 as the head and appends the face-width range limits to the gridded
			// face-width positions.
			return USET(XVET.FYET - 1, performCalculationOnOppositeFlank, progress, true);
		}

		/// <inheritdoc />
		protected override FYP SAV(bool performCalculationOnOppositeFlank,
			TaskProgress progress)
		{
			return new FYP();
		}

		/// <summary>
		/// Gets or sets the number of points to calculate across the face width
		/// </summary>
	    [SFL("Number of Lead Bands", new UVL[] { })]
		public int HSET
		{
			get { return leadBandCount; }
			set
			{
				leadBandCount = value;
				CIV();
				onPropertyChanged();
			}
		}

		/// <summary>
		/// Gets the radius where Lead Modifications will be calculated at
		/// </summary>
		[SFL("Radius for Lead Modification Calculation", MeasurementType.Length, new UVL[] { })]
		public Overridable<double> TSET
		{
			get
			{
				// The getter keeps an override only inside QWO/2 to EBFT; outside that range it is
				// reset to half of CGM.RT, the same value used as the calculated value.
				if (leadRadius.OverrideValue < YAET.BNL.QWO / 2.0 || leadRadius.OverrideValue > YAET.BNL.EBFT)
				{
                    leadRadius.OverrideValue = CGM.RT(YAET.BNL) / 2.0;
				}
                // The calculated value is refreshed on every read, so it follows changes to
                // YAET.BNL without a recalculation.
                leadRadius.SetCalculatedValue(CGM.RT(YAET.BNL) / 2.0);
                leadRadius.OverrideString = "Reference Diameter";
				return leadRadius;
			}
			set
			{
				leadRadius = value;
				CIV();
				onPropertyChanged();
			}
		}

		/// <summary>
		/// Gets the chart of the right flank lead modification
		/// </summary>
		[RWV]
		[SFL("Right Flank Lead Modification Chart", new UVL[] { })]

		public Chart2dDefinition GSET
		{
			get
			{
				var graph = new Chart2dDefinition("Right Flank Lead Errors");
				var data = OSD.Select(t => new UZP(t.ROA, t.QOA));
				graph.AddSeriesData("Right", data);
				graph.XAxis.Measurement = MeasurementType.Distance;
				graph.YAxis.Measurement = MeasurementType.Length;
				graph.XAxis.Title = "Deviations";
				graph.YAxis.Title = "Face Width";
				graph.FillWidth = true;
				return graph;
			}
		}

		/// <summary>
		/// Gets the chart of the left flank lead modification
		/// </summary>
		[SFL("Left Flank Lead Modification Chart", new UVL[] { })]
		[RWV]
		public Chart2dDefinition DSET
		{
			get
			{
				var graph = new Chart2dDefinition("Left Flank Lead Errors");
				var data = NSD.Select(t => new UZP(t.ROA, t.QOA));
				graph.AddSeriesData("Left", data);
				graph.XAxis.DoesAxisNeedToBeInverted = true;
				graph.XAxis.Measurement = MeasurementType.Distance;
				graph.YAxis.Measurement = MeasurementType.Length;
				graph.XAxis.Title = "Deviations";
				graph.YAxis.Title = "Face Width";
				graph.FillWidth = true;
				return graph;
			}
		}

		/// <summary>
		/// Gets the calculated lead values for the right flank
		/// </summary>
		public List<UZP> AWET
		{
			get { return OSD; }
		}

		/// <summary>
		/// Gets the calculated lead values for the left flank
		/// </summary>
		public List<UZP> IWET
		{
			get { return NSD; }
		}

		/// <summary>
		/// Calculates the lead deviation across the face width for the given flank.
		/// </summary>
		public List<UZP> USET(int head, bool flank, TaskProgress progress, bool addRangeLimits = true)
		{
			var result = new List<UZP>();
			double radius = OverridableBase<double>.TGUG(TSET);
			var lines = flank ? DIV : UIV;

		    // These two ranges are also read by PWET and NWET; until USET has run they hold their
		    // default values.
		    RotationRange = new GMM(RIV, null).GT;
		    // The face width is centred on zero, so a JRV of 40 gives -20 to 20.
		    faceWidthRange = new DoubleRange(-RIV.JRV / 2d, RIV.JRV / 2d);

		    // This is set before the loop runs, so it stays true even if the task is aborted part
		    // way.
		    hasBeenCalculated = true;

			// With addRangeLimits the list holds leadBandCount + 2 positions, while the progress
			// task is sized to leadBandCount.
			var values = faceWidthRange.GriddedValues(leadBandCount, false).ToList();
			if (addRangeLimits)
			{
				values.Add(faceWidthRange.Min);
				values.Add(faceWidthRange.Max);
			}

			calculatedFaces = new List<QZP>();
			using (var task = progress.CreateNewTask("Calculating Lead Modification", leadBandCount, true, false, false))
			{
				OHV.GT.ET(values, (zP, state) =>
				{
					// Break stops new iterations being scheduled, but the current iteration still
					// runs to the end.
					if (task.IsAborting)
					{
						state.Break();
					}

					// Example: with ZSD = 10, zP = -5 and DSD = 4, floor(15 / 4) gives an offset
					// of 3 teeth.
					int toothOffset = (int) Math.Floor((ZSD - zP) / DSD);
					int firstIndex, lastIndex;
				    if ( XSD )
				    {
				        firstIndex = ISD + toothOffset;
				        lastIndex = ASD + toothOffset;
				    }
				    else
				    {
				        firstIndex = QLET + toothOffset;
				        lastIndex = RLET + toothOffset;
				    }
	                QZP faces;
				    var deviation = XLET(head, zP, firstIndex, lastIndex, lines, radius, out faces, false);

					// The iterations run in parallel, so shared lists are locked and results
					// arrive in no fixed order.
					lock (result)
					{
						result.Add(new UZP(zP, deviation.ROA));
					}

					lock (calculatedFaces)
					{
						// calculatedFaces is rebuilt on each call and is not sorted, so its order
						// need not match the result.
						calculatedFaces.Add(faces);
					}

					task.IncrementProgress(1);
				}, true);
			}

			// Return results ordered by position
			return result.OrderByDescending(x => x.QOA).ToList();
        }

        [ExpandableProperty("Right Flank", new UVL[] { })]
        public SCD PWET
        {
            get {
                // A new SCD is built on every read, so it always reflects the latest OSD and
                // ranges.
                return
                    new SCD(AWET, GXM, false, RotationRange, faceWidthRange);
            }
        }

        [ExpandableProperty("Left Flank", new UVL[] { })]
        public SCD NWET
        {
            get {
                return
                    new SCD(IWET, GXM, true, RotationRange, faceWidthRange);
            }
        }

        public ZFD NYET
        {
            get
            {
                // The summary is refreshed on every read, because the flank data and the ranges
                // change with each calculation.
                HHJT();
                return summaryData;
            }
        }

        // The simulation's achieved grades (UXD) hold this summary from its construction, so it
        // follows each calculation.
        protected override void onPropertyChanged()
        {
            HHJT();
            base.onPropertyChanged();
        }

        private void HHJT()
        {
            summaryData.AWET = AWET;
            summaryData.IWET = IWET;

            summaryData.PWET = PWET;
            summaryData.NWET = NWET;

            summaryData.OWET = hasBeenCalculated;
        }

        /// <inheritdoc />
        protected override IEnumerable<System.Linq.Expressions.Expression<GXL>> invalidReportableProperties
        {
            get
            {
                foreach (var property in base.invalidReportableProperties)
                {
                    yield return property;
                }

                // Once RIV and both flank results exist, no chart or flank entries are reported as
                // invalid.
                if (RIV != null && NSD != null && OSD != null)
                {
                    yield break;
                }

                yield return () => DSET;
                yield return () => GSET;
                yield return () => NWET;
                yield return () => PWET;
            }
        }
		#endregion
	}
}

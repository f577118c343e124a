using System;
using System.ComponentModel;
using System.Linq;
using System.Linq.Expressions;
using System.Xml;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Drawing;
using Nevron.GraphicsCore;
using OpenTK.Graphics.OpenGL;
using CALLEMEX.Gears;
using CALLEMEX.Gears.GearDesigns.Cylindrical.MicroGeometry;
using CALLEMEX.MathUtility;
using CALLEMEX.Utility.Property;
using CALLEMEX.Utility.Translation;
using CALLEMEX.Utility.Report;
using CALLEMEX.UtilityGUI;
using CALLEMEX.UtilityGUI.Charts;

namespace CALLEMEX
{
	/// <summary>
	/// Micro geometry for both flanks of a single cylindrical gear.
	/// </summary>
	[Description("Cylindrical Gear Micro Geometry")]
	public sealed class JQM
		: TKG
	{
		#region Temp
		private YJM leftFlankData;

		private YJM rightFlankData;
		[BJV("UseSameMicroGeometryOnBothFlanks")]
		private bool useSameMicroGeometryOnBothFlanks;
		#endregion
		
		
		[BJV("SpecifyProfileControlFactor")]
		private bool specifyProfileControlFactor;
		[BJV("SpecifiedProfileControlFactor")]
		double specifiedProfileControlFactor = double.NaN;

		/// <summary>
		/// Initialises a new instance of the
		/// <see cref="JQM"/> class.
		/// </summary>
		public JQM(DZU Analysis, VQM Parent) : base(Analysis, Parent)
		{
			leftFlankData = new YJM(this);
			rightFlankData = new YJM(this);
			useSameMicroGeometryOnBothFlanks = YDM.LYY.FWXT;
		}

		/// <summary>
		/// Initializes a new instance of the <see
		/// cref="JQM"/> class as a deserialized instance.
		///
		/// </summary>
		/// <param name="E">The element to read from.</param>
		public JQM(System.Xml.XmlElement E, DZU Analysis, VQM Parent) : base(Analysis, Parent)
		{
			leftFlankData = new YJM(this);
			rightFlankData = new YJM(this);
			WHV(E);
		}
		#region Read / Write
		static readonly TranslatableString0Parameters TotalProfileDeviationTitle = "Total Profile Deviation Control Data";
		static readonly TranslatableString0Parameters ProfileFormDeviationTitle = "Profile Form Deviation Control Data";
		static readonly TranslatableString0Parameters ProfileSlopeDeviationTitle = "Profile Slope Deviation Control Data";
		static readonly TranslatableString0Parameters LeadFormDeviationTitle = "Lead Form Deviation Control Data";
		static readonly TranslatableString0Parameters LeadSlopeDeviationTitle = "Lead Slope Deviation Control Data";
		static readonly TranslatableString0Parameters TotalLeadDeviationTitle = "Total Lead Deviation Control Data";
		/// <summary>
		/// Defines the specification of a deserialized class instance.
		/// </summary>
		/// <param name="E">The element to read from.
		/// </param>
		public override void WHV(XmlElement E)
		{
			base.WHV(E);
			leftFlankData.WHV(E["LeftFlank"]);
			rightFlankData.WHV(E["RightFlank"]);
		}

		internal void PEAT(JQM source, bool useLeftForRight)
		{
			leftFlankData = new YJM(source.leftFlankData, this);
			// The left flank is copied to the right only when the source shares one geometry and
			// the caller asks for it; otherwise the source's right flank is copied, which may
			// itself be the mirrored left flank.
			rightFlankData = new YJM(source.BEAT && useLeftForRight ? source.leftFlankData : source.rightFlankData, this);
			// Copies the effective flag, so a source with measured data always yields false here.
			useSameMicroGeometryOnBothFlanks = source.BEAT;
		}
		/// <summary>
		/// Writes the specification of a serialized class instance to the
		/// given XmlElement.
		/// </summary>
		/// <param name="E">The XmlElement to write to.
		/// </param>
		protected override void YGO(XmlElement E)
		{
			OEAT.ZHV(E, "LeftFlank");
			LEAT.ZHV(E, "RightFlank");
		}
		#endregion Read / Write

		#region interoperability

		public void JDTT(XElement element, Hand hand)
		{
			var tooth = element.Element("DefaultTooth");
			if (tooth != null)
			{
				// Flanks in the imported element are swapped for a left-hand gear, so the import's
				// right flank fills OEAT only for a right-hand gear.
				var rightFlank = hand == Hand.Right ? tooth.Element("RightFlank") : tooth.Element("LeftFlank");
				var leftFlank = hand == Hand.Right ? tooth.Element("LeftFlank") : tooth.Element("RightFlank");
				if (rightFlank != null)
				{
					OEAT.JDTT(rightFlank, hand);
				}
				if (leftFlank != null)
				{
					LEAT.JDTT(leftFlank, hand);
				}
			}
			// An import without this element always ends with separate flanks, even when a saved
			// flag was set.
			if (element.Element("UseSameMicroGeometryOnBothFlanks") == null)
			{
				// Set through the property so that LTV runs as it does for a user edit.
				BEAT = false;
			}
		}

		public void NEAT(bool copyLeftToRight)
		{
			// The chosen flank is written to a pooled XML document and read back, giving a deep
			// copy that shares no objects with the source flank.
			var flank = copyLeftToRight ? OEAT : LEAT;

			using (RQV pooledDocument = new RQV())
			{
				XmlElement element = HRV.WT(pooledDocument.UD, "Element");
				flank.ZHV(element, "Flank");

				if (copyLeftToRight)
				{
					// Copying left to right replaces the stored right flank; if BEAT is true the
					// right flank still reads as the mirrored left until BEAT is cleared.
					LEAT = new YJM(element["Flank"], this);
				}
				else
				{
					OEAT = new YJM(element["Flank"], this);
				}
			}
		}

		public void ZUGT()
		{
			OEAT.ZUGT();
			LEAT.ZUGT();
		}
		#endregion interoperability

		/// <summary>
		/// Gets the parent of this
		/// <see cref="JQM"/>.
		/// </summary>
		public new VQM QTGT => (VQM)base.QTGT;

		public override void IOO()
		{
			base.IOO();
			leftFlankData.IOO();
			rightFlankData.IOO();
		}
		[System.ComponentModel.Browsable(false)]
		public new DZU MFW => (DZU)base.MFW;

		[System.ComponentModel.Browsable(false)]
		public System.Collections.Generic.IReadOnlyList<YJM> MGAT
		{
			get
			{
				// Reports list only the left flank while both flanks share one geometry, because
				// the right flank is derived from it.
				var ret = new List<YJM>{ OEAT };
				if (!BEAT)
				{
					ret.Add(LEAT);
				}
				return ret;
			}
		}

		[Browsable(false)]
		[NamedObjectList("Meshed Gears", new UVL[] { })]
		public System.Collections.Generic.IReadOnlyList<MeshedMicroGeometryReportHelper> JIGT => JTGT.OfType<TQM>().Select(CreateMeshedGear).ToList();
		/// <summary>
		/// Gets or sets the data for the left flank.
		/// </summary>
		[ExpandableProperty("Left Flank", new UVL[] { })]
		public YJM OEAT 
		{ 
			get => leftFlankData; 
			set => leftFlankData = value; 
		}

		YJM CreateMirroredLeftFlank()
		{
			var left = new YJM(OEAT, this);
			// Negating the lead slope turns the left flank's relief into its mirror on the right
			// flank, so the helix angle change has the same sense on both flanks.
			left.VUGT.HMGT(left.VUGT.SUGT * -1);
			// The mirrored copy keeps the source flank's XMGT setting and takes its IMGT value
			// from the copy after negation.
			left.VUGT.FMGT(left.VUGT.IMGT(), OEAT.VUGT.XMGT);
			return left;
		}

		/// <summary>
		/// Gets or sets the data for the right flank.
		/// </summary>
		[ExpandableProperty("Right Flank", new UVL[] { })]
		public YJM LEAT
		{
			// When BEAT is true the right flank is never the stored one: it is a cached copy of
			// the left flank with its lead slope negated, so edits made through this getter are
			// not kept, and setting it still writes the stored right flank.
			get => BEAT ? Cache.LT("RightFlankForBothFlanks", GetRightFlankForBothFlanks) : rightFlankData;
			set => rightFlankData = value;
		}
		/// <summary>
		/// Gets a non-zero collection of the invalid reportable properties.
		/// </summary>
		protected override System.Collections.Generic.IEnumerable<Expression<GXL>> invalidReportableProperties
		{
			get
			{
				foreach (var v in base.invalidReportableProperties)
				{
					yield return v;
				}
				if (BEAT)
				{
					// While both flanks share one geometry the right flank is derived, so it is
					// reported as invalid input.
					yield return () => LEAT;
				}
			}
		}

		/// <summary>
		/// Gets a non-zero collection of the read-only reportable properties.
		/// </summary>
		protected override System.Collections.Generic.IEnumerable<Expression<GXL>> readOnlyProperties
		{
			get
			{
				// The control diameter is read-only, and hidden, unless a specified factor is
				// chosen.
				if (!HJAT)
				{
					yield return () => SEAT;
				}

				// The shared-flank option is read-only once either flank holds measured data.
				if (!HasNoMeasuredData)
				{
					yield return () => BEAT;
				}
			}
		}

		/// <summary>
		/// Measured data on either flank disables the shared-flank option, so BEAT then reads false
		/// whatever was saved and the stored right flank is used again.
		/// </summary>
		private bool HasNoMeasuredData => OEAT.GUAT == false && rightFlankData.GUAT == false;

		internal bool YEAT => (useSameMicroGeometryOnBothFlanks == false);

		/// <summary>
		/// If using the same micro geometry on both flanks the values for the left flank only are input and reported. Micro geometry on the right flank is then considered equivalent to the left. Linear lead relief on the right flank is such that the helix angle change is the same as on the left flank.This option is read-only when any of the flank micro geometries are defined using measured map data.
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[System.ComponentModel.Description(
			"If using the same micro geometry on both flanks the values for " +
			"the left flank only are input and reported. Micro geometry on " +
			"the right flank is then considered equivalent to the left. " +
			"Linear lead relief on the right flank is such that the helix " +
			"angle change is the same as on the left flank." +
			"This option is read-only when any of the flank micro geometries " +
			"are defined using measured map data.")]
		public bool BEAT
		{
			get
			{
				// Measured data takes precedence over the saved flag; the flag itself is left
				// unchanged so it comes back once the measured data is removed.
				if (!HasNoMeasuredData) return false;
				return useSameMicroGeometryOnBothFlanks;
			}
			set
			{
				useSameMicroGeometryOnBothFlanks = value;
				LTV();
			}
		}

		private void SetSpecifiedProfileControlFactor(double value)
		{
		  
			specifiedProfileControlFactor = value;
		}
		/// <summary>
		/// Gets a non-zero collection of the hidden reportable properties.
		/// </summary>
		protected override System.Collections.Generic.IEnumerable<Expression<GXL>> hiddenReportableProperties
		{
			get
			{
				if (!HJAT)
				{
					yield return () => SEAT;
				}
			}
		}
		/// <summary>
		/// Used in the Tolerances Tab.
		/// Start of profile evaluation diameter.
		/// It is the specified diameter beyond which the actual tooth profile is required to conform to the specified design. The designer may select the profile control diameter to be anywhere between the root form diameter and the start of active profile diameter. 
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
				[System.ComponentModel.Description(
			"Used in the Tolerances Tab. Start of profile evaluation diameter. It is the specified diameter beyond which the actual tooth profile is required to conform to the specified design. The designer may select the profile control diameter to be anywhere between the root form diameter and the start of active profile diameter.")]
				public STM SEAT
		{
			get
			{
				// NaN marks a factor that was never set; the first read seeds it from EEW so that
				// switching HJAT on starts from the same value.
				if (Double.IsNaN(specifiedProfileControlFactor))
					specifiedProfileControlFactor = MFW.GWFT.EEW;
				// Without HJAT the diameter always follows EEW and the stored factor is ignored.
				var profileControlDiameter = HJAT ? specifiedProfileControlFactor : MFW.GWFT.EEW;
				return STM.RNXT(MFW, profileControlDiameter, SetSpecifiedProfileControlFactor);
			}
		}
		/// <summary>
		/// If this is not selected, the Lowest SAP Diameter is used. 
		/// Used in the Tolerances Tab.
		/// Start of profile evaluation diameter.
		/// It is the specified diameter beyond which the actual tooth profile is required to conform to the specified design. The designer may select the profile control diameter to be anywhere between the root form diameter and the start of active profile diameter. 
		/// </summary>
		[RefreshProperties(RefreshProperties.All)]
		[System.ComponentModel.Description(
			"If this is not selected, the Lowest SAP Diameter is used. Used in the Tolerances Tab. Start of profile evaluation diameter. It is the specified diameter beyond which the actual tooth profile is required to conform to the specified design. The designer may select the profile control diameter to be anywhere between the root form diameter and the start of active profile diameter.")]
		public bool HJAT
		{
			get => specifyProfileControlFactor;
			set
			{
				specifyProfileControlFactor = value;
				LTV();
			}
		}
		/// <summary>
		/// Gets the relief on the given flank at the given position.
		/// </summary>
		/// <param name="leftFlank">Whether the left flank is used (otherwise
		/// it is the right flank).</param>
		/// <param name="r">The first position coordinate.</param>
		/// <param name="ksi">The second position coordinate.</param>
		/// <returns></returns>
		public double TZQT(bool leftFlank, double r, double ksi)
		{
			return leftFlank ? OEAT.TZQT(r, ksi) : LEAT.TZQT(r, ksi);
		}

		/// <summary>
		/// Converts a <see cref="YJM"/> to a
		/// <see cref="CylindricalFlanks"/>.
		/// </summary>
		public CylindricalFlanks TJAT(YJM flank)
		{
			return flank == OEAT ? CylindricalFlanks.Left : CylindricalFlanks.Right;
		}

		/// <summary>
		/// Converts a <see cref="CylindricalFlanks"/> to a
		/// <see cref="YJM"/>.
		/// </summary>
		/// <param name="flank"></param>
		/// <returns></returns>
		public YJM TJAT(CylindricalFlanks flank)
		{
			return flank == CylindricalFlanks.Left ? OEAT : LEAT;
		}

		/// <summary>
		/// Sets up a <see cref="MathChart"/> with two axis, suitable
		/// for drawing the profile tolerance charts.
		/// </summary>
		/// <param name="chart">The chart to setup.</param>
		public static void GJAT(MathChartBaseControl chart)
		{
			chart.Chart.SetUp2DChart(false);
			DJAT(chart);
		}

		public static void DJAT(MathChartBaseControl Chart)
		{
			var mathChart = Chart.Chart;

			mathChart.SetupDoubleXAxisMirrored();
			mathChart.SetAxisColour(CALLEMEXAxis.AxisMin, Color.Green);
			mathChart.SetAxisColour(CALLEMEXAxis.AxisMax, Color.Red);

			mathChart.SetAxisMaxTickCount(CALLEMEXAxis.AxisMin, 6);
			mathChart.SetAxisMaxTickCount(CALLEMEXAxis.AxisMax, 6);

			Chart.SetLegendHorizontal();
		}

		private static Color FlankColour(YJM flank)
		{
			return flank.FDAT == true ? Color.Green : Color.Red;
		}

		private static Color UpperLimitColour
		{
			get { return Color.Blue; }
		}

		private static Color LowerLimitColour
		{
			get { return Color.Orange; }
		}

		private static void PlotFlank(MicroGeometryProfileToleranceCharts category, MathChart chart, YJM flank, bool onMaxAxis)
		{
			// The first enum value is always plotted, even for measured data; every other chart is
			// refused once either the flank or its profile data is measured.
			if (category != default(MicroGeometryProfileToleranceCharts))
			{
				if (flank.GUAT || flank.OUGT.XMGT)
				{
					chart.SetChartHeader("Profile tolerance charts are not available for measured data", true);
					return;
				}
			}

			var designSeries = new CEN();
			var upperSeries = new CEN();
			var lowerSeries = new CEN();

			DoubleRange profileRange = flank.OUGT.XQAT;
			// Thirty points are taken over the flank's profile range.
			foreach (var i in profileRange.GriddedValues(30, false))
			{
				var tolerance = flank.FXL(category, i);

				var profileDeviation = SCV.SU.QXY(tolerance.FXL);
				var upperLimit = SCV.SU.QXY(tolerance.KGAT);
				var lowerLimit = SCV.SU.QXY(tolerance.CGAT);

				var position = flank.RIV.MFW.YZFT(i);

				designSeries.FGO(profileDeviation, position);
				// The nominal total chart has no tolerance band, so only the design line is
				// plotted.
				if (category != MicroGeometryProfileToleranceCharts.TotalProfileNominal)
				{
					upperSeries.FGO(upperLimit, position);
					lowerSeries.FGO(lowerLimit, position);
				}
			}

			// The right flank goes on the mirrored max axis, so both flanks share one chart with
			// separate relief scales.
			if (onMaxAxis)
			{
				chart.PlotLine(designSeries, flank.CGV, FlankColour(flank), 1, false, true, false, CALLEMEXAxis.AxisMax);
				if (category != MicroGeometryProfileToleranceCharts.TotalProfileNominal)
				{
					chart.PlotLine(upperSeries, "Upper Limit", UpperLimitColour, 1, false, onMaxAxis, false, CALLEMEXAxis.AxisMax);
					chart.PlotLine(lowerSeries, "Lower Limit", LowerLimitColour, 1, false, onMaxAxis, false, CALLEMEXAxis.AxisMax);
				}
			}
			else
			{
				chart.PlotLine(designSeries, flank.CGV, FlankColour(flank), 1, false, true);
				if (category != MicroGeometryProfileToleranceCharts.TotalProfileNominal)
				{
					chart.PlotLine(upperSeries, "Upper Limit", UpperLimitColour, 1, false, onMaxAxis);
					chart.PlotLine(lowerSeries, "Lower Limit", LowerLimitColour, 1, false, onMaxAxis);
				}
			}
		}

		private static void PlotFlank(MicroGeometryLeadToleranceCharts category, MathChart chart, YJM flank, bool onMaxAxis)
		{
			// As for profiles, only the first enum value may be drawn for measured lead data.
			if (category != default(MicroGeometryLeadToleranceCharts))
			{
				if (flank.GUAT || flank.VUGT.XMGT)
				{
					chart.SetChartHeader("Lead tolerance charts are not available for measured data", true);
					return;
				}
			}

			var designLine = new CEN();
			var upperLine = new CEN();
			var lowerLine = new CEN();

			// The lead is sampled from zero to JRV, taken as the face width, at thirty points.
			var zRange = new DoubleRange(0, flank.RIV.MFW.JRV);

			foreach (var i in zRange.GriddedValues(30, false).ToArray())
			{
				var tolerance = flank.FXL(category, i);

				var fDesign = SCV.SU.QXY(tolerance.FXL);
				var upperLimit = SCV.SU.QXY(tolerance.KGAT);
				var lowerLimit = SCV.SU.QXY(tolerance.CGAT);

				// Converts the position to the SD unit so it matches the axis title set in AJAT.
				var i2 = SCV.SD.QXY(i);

				designLine.FGO(fDesign, i2);
				if (category != MicroGeometryLeadToleranceCharts.TotalLeadNominal)
				{
					upperLine.FGO(upperLimit, i2);
					lowerLine.FGO(lowerLimit, i2);
				}
			}


			if (onMaxAxis)
			{
				chart.PlotLine(designLine, flank.CGV, FlankColour(flank), 1, false, true, false, CALLEMEXAxis.AxisMax);
				if (category != MicroGeometryLeadToleranceCharts.TotalLeadNominal)
				{
					chart.PlotLine(upperLine, "Upper Limit", UpperLimitColour, 1, false, onMaxAxis, false, CALLEMEXAxis.AxisMax);
					chart.PlotLine(lowerLine, "Lower Limit", LowerLimitColour, 1, false, onMaxAxis, false, CALLEMEXAxis.AxisMax);
				}
			}
			else
			{

				chart.PlotLine(designLine, flank.CGV, FlankColour(flank), 1, false, true);
				if (category != MicroGeometryLeadToleranceCharts.TotalLeadNominal)
				{
					chart.PlotLine(upperLine, "Upper Limit", UpperLimitColour, 1, false, onMaxAxis);
					chart.PlotLine(lowerLine, "Lower Limit", LowerLimitColour, 1, false, onMaxAxis);
				}
			}
		}
		#region Samples

		private FZV ProfileFormChart()
		{
			const MicroGeometryProfileToleranceCharts profileToleranceCharts = MicroGeometryProfileToleranceCharts.ProfileForm;
			return this.RenderChart(profileToleranceCharts);
		}

		private FZV ProfileSlope10Chart()
		{
			const MicroGeometryProfileToleranceCharts profileToleranceCharts = MicroGeometryProfileToleranceCharts.ProfileSlope10;
			return this.RenderChart(profileToleranceCharts);
		}

		private FZV ProfileSlope50Chart()
		{
			const MicroGeometryProfileToleranceCharts profileToleranceCharts = MicroGeometryProfileToleranceCharts.ProfileSlope50;
			return this.RenderChart(profileToleranceCharts);
		}

		private FZV ProfileSlope90Chart()
		{
			const MicroGeometryProfileToleranceCharts profileToleranceCharts = MicroGeometryProfileToleranceCharts.ProfileSlope90;
			return this.RenderChart(profileToleranceCharts);
		}

		private FZV TotalProfileChart()
		{
			const MicroGeometryProfileToleranceCharts profileToleranceCharts = MicroGeometryProfileToleranceCharts.TotalProfile;
			return this.RenderChart(profileToleranceCharts);
		}

		private FZV TotalProfileNominalChart()
		{
			const MicroGeometryProfileToleranceCharts profileToleranceCharts = MicroGeometryProfileToleranceCharts.TotalProfileNominal;
			return this.RenderChart(profileToleranceCharts);
		}

		private FZV RenderChart(MicroGeometryProfileToleranceCharts category)
		{
			// The off-screen renderer is found again by the category name, so the same string has
			// to be used for both calls.
			MathChartWPFControl chartControl = OffScreenChartRenderer.MathChartControl(category.ToString());

			GJAT(chartControl);
			this.AJAT(chartControl, category);

			return new OffScreenChartRenderer(category.ToString());
		}

		public void AJAT(MathChartBaseControl Chart, MicroGeometryProfileToleranceCharts Category)
		{
            var chart = Chart.Chart;

            chart.SetAxisMeasuredTitlesXY("Left Relief", SCV.SU, YDM.LYY.DWXT, SCV.VU);
            chart.SetAxisMeasuredTitle(CALLEMEXAxis.AxisMax, "Right Relief", SCV.SU);

            Chart.SetChartHeader(JMV.ZT<MicroGeometryProfileToleranceCharts>(Category), true);

			chart.Clear(true);

			// The left flank goes on the min axis and the right on the max axis, matching the
			// green and red axis colours set in DJAT.
			PlotFlank(Category, chart, OEAT, false);
			PlotFlank(Category, chart, LEAT, true);

			chart.Refresh();
		}
		#endregion Samples

		#region Samples

		private FZV LeadFormChart()
		{
			var profileToleranceCharts = MicroGeometryLeadToleranceCharts.LeadForm;
			return this.RenderChart(profileToleranceCharts);
		}

		private FZV LeadSlopeChart()
		{
			MicroGeometryLeadToleranceCharts profileToleranceCharts = MicroGeometryLeadToleranceCharts.LeadSlope;
			return this.RenderChart(profileToleranceCharts);
		}

		private FZV TotalLeadChart()
		{
			MicroGeometryLeadToleranceCharts profileToleranceCharts = MicroGeometryLeadToleranceCharts.TotalLead;
			return this.RenderChart(profileToleranceCharts);
		}

		private FZV TotalLeadNominalChart()
		{
			MicroGeometryLeadToleranceCharts profileToleranceCharts = MicroGeometryLeadToleranceCharts.TotalLeadNominal;
			return this.RenderChart(profileToleranceCharts);
		}

		private FZV RenderChart(MicroGeometryLeadToleranceCharts category)
		{
			var chartControl = OffScreenChartRenderer.MathChartControl(category.ToString());

			GJAT(chartControl);
			this.AJAT(chartControl, category);

			return new OffScreenChartRenderer(category.ToString());
		}

		public void AJAT(MathChartBaseControl Chart, MicroGeometryLeadToleranceCharts Category)
		{
			var chart = Chart.Chart;

			chart.SetAxisMeasuredTitlesXY("Left Relief", SCV.SU, "Distance Along Face Width", SCV.SD);
			chart.SetAxisMeasuredTitle(CALLEMEXAxis.AxisMax, "Right Relief", SCV.SU);

			Chart.SetChartHeader(JMV.ZT<MicroGeometryLeadToleranceCharts>(Category), true);

			chart.Clear(true);

			PlotFlank(Category, chart, OEAT, false);
			PlotFlank(Category, chart, LEAT, true);

			chart.Refresh();
		}
		#endregion Samples

		[RWV]
		public FLV VJAT => new FLV("Lead Form Chart", LeadFormChart);
		[RWV]
		public FLV LJAT => new FLV("Lead Slope Chart", LeadSlopeChart);
		[RWV]
		public FLV WJAT => new FLV("Lead Total Chart", TotalLeadChart);
		[RWV]
		public FLV YJAT => new FLV("Lead Total (Nominal) Chart", TotalLeadNominalChart);
		[RWV]
		public FLV BJAT => new FLV("Profile Form Chart", ProfileFormChart);
		[RWV]
		public FLV ZJAT => new FLV("Profile Form 10% Chart", ProfileSlope10Chart);
		[RWV]
		public FLV SJAT => new FLV("Profile Form 50% Chart", ProfileSlope50Chart);
		[RWV]
		public FLV HQAT => new FLV("Profile Form 90% Chart", ProfileSlope90Chart);
		[RWV]
		public FLV TQAT => new FLV("Profile Total Chart", TotalProfileChart);
		[RWV]
		public FLV GQAT => new FLV("Profile Total (Nominal) Chart", TotalProfileNominalChart);

		#region Reports
		/// <summary>
		/// Gets the lead helix deviation report.
		/// </summary>
		public SWV DQAT()
		{
			return JQAT(MicroGeometryLeadToleranceCharts.TotalLead, "Total Helix Deviation Control Report");
		}

		/// <summary>
		/// Gets the lead form deviation report.
		/// </summary>
		public SWV UQAT()
		{
			return JQAT(MicroGeometryLeadToleranceCharts.LeadForm, "Lead Form Deviation Control Report");
		}

		/// <summary>
		/// Gets the lead slope deviation report.
		/// </summary>
		public SWV MQAT()
		{
			return JQAT(MicroGeometryLeadToleranceCharts.LeadSlope, "Lead Slope Deviation Control Report");
		}

		/// <summary>
		/// Gets the profile slope deviation report.
		/// </summary>
		public SWV EQAT()
		{
			var type = HLV.UT(GetType());
			SWV Report = new SWV(type, "Profile Slope Deviation Control Report", true);
			GGL<JQM> reportData = Report.KZQG<JQM>();
			// All three slope tables share one report and one data source, giving a single report
			// with three tables.
			JQM.JQAT(MicroGeometryProfileToleranceCharts.ProfileSlope10, Report, reportData);
			JQM.JQAT(MicroGeometryProfileToleranceCharts.ProfileSlope50, Report, reportData);
			JQM.JQAT(MicroGeometryProfileToleranceCharts.ProfileSlope90, Report, reportData);
			return Report;
		}

		public SWV JQAT(MicroGeometryProfileToleranceCharts category, string title)
		{
			var type = HLV.UT(GetType());
			SWV Report = new SWV(type, title, true);
			GGL<JQM> reportData = Report.KZQG<JQM>();
			JQM.JQAT(category, Report, reportData);
			return Report;
		}

		public static CustomTable JQAT(MicroGeometryProfileToleranceCharts category, SWV report, GGL<JQM> reportData)
		{
			switch (category)
			{
				case MicroGeometryProfileToleranceCharts.TotalProfile:
					return JQM.ProfileTable<TotalProfileReliefWithDeviation>(TotalProfileDeviationTitle, report, reportData, x => x.GGAT);
				case MicroGeometryProfileToleranceCharts.ProfileForm:
					return JQM.ProfileTable<ProfileFormReliefWithDeviation>(ProfileFormDeviationTitle, report, reportData, x => x.NDAT);
				case MicroGeometryProfileToleranceCharts.ProfileSlope10:
					return JQM.ProfileTable<CJM>(ProfileSlopeDeviationTitle, report, reportData, x => x.ODAT);
				case MicroGeometryProfileToleranceCharts.ProfileSlope50:
					return JQM.ProfileTable<CJM>(ProfileSlopeDeviationTitle, report, reportData, x => x.VDAT);
				case MicroGeometryProfileToleranceCharts.ProfileSlope90:
					return JQM.ProfileTable<CJM>(ProfileSlopeDeviationTitle, report, reportData, x => x.LDAT);
				default:
					// Categories without a table, such as TotalProfileNominal, throw here.
					throw JMV.EG<MicroGeometryProfileToleranceCharts>(category);
			}
		}

		static CustomTable ProfileTable<T>(TranslatableString0Parameters title, SWV report, GGL<JQM> reportData, Expression<Func<YJM, IReadOnlyCollection<T>>> selector) where T : EJM
		{
			CustomTable customTable = report.LHRG(title);
			// Uses MGAT, so a shared geometry gives rows for the left flank only.
			GGL<YJM> flanks = reportData.OFRG(x => x.MGAT);
			customTable.BAY(flanks, c => c.CGV).CDRG = true;

			GGL<T> rows = flanks.OFRG(selector);
			GGL<STM> diameters = rows.NFRG(d => d.RGAT);
			customTable.BAY(rows, e => e.Name);
            // Only slope rows carry the extra JKDT column; the double cast is needed because T
            // cannot be cast straight to CJM.
            if (typeof(T) == typeof(CJM))
                customTable.BAY(rows, d => ((CJM)(EJM)d).JKDT);
            customTable.BAY(diameters, c => c.ANXT);
			customTable.BAY(diameters, c => c.FNXT);
			customTable.BAY(diameters, c => c.XNXT);
			customTable.BAY(diameters, c => c.INXT);
			customTable.BAY(rows, e => e.FXL);
			customTable.BAY(rows, e => e.KGAT);
			customTable.BAY(rows, e => e.CGAT);
			customTable.Options.FHUG = true;
			return customTable;
		}

		/// <summary>
		/// Gets the lead report for the given chart category.
		/// </summary>
		/// <param name="category">The chart category.</param>
		/// <param name="title">The report title.</param>
		public SWV JQAT(MicroGeometryLeadToleranceCharts category, string title)
		{
			var type = HLV.UT(GetType());
			SWV Report = new SWV(type, title, true);
			GGL<JQM> reportData = Report.KZQG<JQM>();
			JQM.JQAT(category, Report, reportData);
			return Report;
		}

		public static CustomTable JQAT(MicroGeometryLeadToleranceCharts category, SWV report, GGL<JQM> reportData)
		{
			switch (category)
			{
				case MicroGeometryLeadToleranceCharts.LeadForm:
					return JQM.LeadTable<DJM>(report, LeadFormDeviationTitle, reportData, x => x.IDAT);
				case MicroGeometryLeadToleranceCharts.LeadSlope:
					return JQM.LeadTable<RJM>(report, LeadSlopeDeviationTitle, reportData, x => x.PDAT);
				case MicroGeometryLeadToleranceCharts.TotalLead:
					return JQM.LeadTable<QJM>(report, TotalLeadDeviationTitle, reportData, x => x.ADAT);
				default:
					// TotalLeadNominal has no table and throws here.
					throw JMV.EG<MicroGeometryLeadToleranceCharts>(category);
			}
		}

		static CustomTable LeadTable<T>(SWV report, TranslatableString0Parameters title, GGL<JQM> reportData, Expression<Func<YJM, IReadOnlyCollection<T>>> selector) where T : UJM
		{
			CustomTable customTable = report.LHRG(title);
			GGL<YJM> flanks = reportData.OFRG(x => x.MGAT);
			GGL<T> rows = flanks.OFRG(selector);
			customTable.BAY(flanks, c => c.CGV).CDRG = true;
			customTable.BAY(rows, e => e.Name);
			customTable.BAY(rows, e => e.CXL);
			customTable.BAY(rows, e => e.FXL);
			customTable.BAY(rows, e => e.KGAT);
			customTable.BAY(rows, e => e.CGAT);
			customTable.Options.FHUG = true;
			return customTable;
		}
		#endregion Reports

		/// <summary>
		/// Draws the highlight of this gear in the 3D view at the gear's position.
		/// </summary>
		/// <param name="gear">The gear set member.</param>
		/// <param name="isSelected">Whether the gear is selected.</param>
		/// <param name="showHighlight">Whether the highlight is shown.</param>
		/// <param name="settings">The display settings.</param>
		public void SVMT(TQM gear, bool isSelected, bool showHighlight, GRM settings)
		{
			// The GVM scope wraps the translation so that it does not leak into later drawing.
			using (new QVM.GVM())
			{
				// Gets this gear's index in the gear set to place the highlight at its translated
				// position.
				int trans = gear.MFW.UTGT(HYTT);

				GL.Translate(MFW.INFT(trans).QOA, MFW.INFT(trans).ROA, MFW.UYFT(trans));
				if (isSelected && showHighlight)
				{
					var c2 = Color.FromArgb(settings.BFAT, Color.Gold);
					QVM.OG(c2, true);
					MFW.TZRT().DKL();
				}
			}
		}

		/// <summary>
		/// Overlays micro geometry on the 3D view.
		/// </summary>
		/// <param name="displayList"></param>
		/// <param name="colourRange"></param>
		/// <param name="mergeWithMeshedGear"></param>
		/// <param name="gear"></param>
		/// <param name="flank"></param>
		/// <param name="contactMultiplier"></param>
		public void RQAT(ref HWM displayList, ref VVP colourRange, bool mergeWithMeshedGear, TQM gear, CylindricalFlanks flank, double contactMultiplier)
		{
			var meshData = new JQM.MeshData();

			// A display list that already exists is reused and the mesh is not rebuilt.
			if (HWM.ET(displayList))
			{
				return;
			}

			meshData.Positions = new List<List<QZP>>();
			meshData.Micro = new List<List<double>>();
			OVP[,] offsetsAllSlice = gear.DEAT(out colourRange, this, flank);
			if (mergeWithMeshedGear)
			{
				// Get the range for the meshed gear and merge with ours.
				gear.DEAT(out VVP other, gear.OTGT(this), flank);
				if (other.ET != null)
				{
					// With a range of our own the two ranges are merged into one, so both gears
					// share one colour scale; with none, the meshed gear's range is used as it is.
					if (colourRange.MT.Length > 0)
					{
						colourRange = new VVP(
							new DoubleRange(
								Math.Min(colourRange.ET.Min, other.ET.Min),
								Math.Max(colourRange.ET.Max, other.ET.Max)),
							GuiSettings.Instance.ColourProvider.FullRange(true));
					}
					else
					{
						colourRange = other;
					}
				}
			}
			// The colour range sets the scale of the displacement; zero relief gives a zero scale
			// and so an undisplaced surface, which avoids a division by zero.
			double magnitude1 = colourRange.ET == null ? 0 : Math.Max(Math.Abs(colourRange.ET.Min), Math.Abs(colourRange.ET.Max));

			double cutterPitchRadius1 = gear.MFW.ITGT.PWFT(gear.MFW.ITGT.ZDL(gear.MFW));
			double cutterPitchRadius2 = gear.MFW.PTGT.PWFT(gear.MFW.PTGT.ZDL(gear.MFW));

			double cutterTT = Math.Min(cutterPitchRadius1, cutterPitchRadius2);

			double cutterTT1 = (cutterTT * 0.30);
			// The largest relief becomes contactMultiplier × 0.3 × the smaller cutter pitch radius
			// / 300. For example a radius of 50 with multiplier 1 turns the peak relief into a
			// displacement of 0.05.
			double scaleProportion = magnitude1 == 0 ? 0 : contactMultiplier * cutterTT1 / (300 * magnitude1);
			// The offsets array is indexed [j, i], so dimension 1 gives the rows of the mesh and
			// dimension 0 the points along each row.
			for (int i = 0; i != offsetsAllSlice.GetLength(1); i++)
			{
				List<double> rowMicro = new List<double>();
				List<QZP> rowCoords = new List<QZP>();
				for (int j = 0; j != offsetsAllSlice.GetLength(0); j++)
				{
					OVP point = offsetsAllSlice[j, i];
					double m = point.MT;
					rowMicro.Add(m);

					// get base
					UZP base2d = new UZP(point.DT, MFW.LZFT(point.UT));
					QZP base3d = MFW.IZFT(gear.MFW, base2d.ROA, base2d.QOA, flank);

					// Negative micro gives a positive offset along the normal.
					var offset = -scaleProportion * m;
					EZP normal = CGM.TU(
						((KGM)MFW), base2d.ROA, base2d.QOA, flank);
					EZP block = EZP.SOIT(offset, ref normal);

					base3d = QZP.FUCT(ref base3d, ref block);
					rowCoords.Add(base3d);
				}
				meshData.Positions.Add(rowCoords);
				meshData.Micro.Add(rowMicro);
			}
			meshData.Range = colourRange;
			QVM.MU(ref displayList, meshData.Draw);
		}

		/// <summary>
		/// Adds the lead relief of the given flank to the chart.
		/// </summary>
		/// <param name="chart"></param>
		/// <param name="reference"></param>
		/// <param name="gear"></param>
		/// <param name="flank"></param>
		/// <param name="colour"></param>
		public void RMAT(Chart2dDefinition chart, JQM reference, TQM gear, CylindricalFlanks flank, System.Drawing.Color colour)
		{
			CEN series = new CEN
			{
				TSDG = SCV.SD,
				JPUG = SCV.SU
			};
			var mirrorBase = 0.0;
			// Another gear's lead is shifted by EFFT, negative for the ITGT gear, so that its
			// trace lines up with the reference gear along the face width.
			if (this != reference)
			{
				if (this == gear.ITGT)
					mirrorBase = -gear.MFW.EFFT;
				else
					mirrorBase = gear.MFW.EFFT;
			}

			var data = TJAT(flank);
			int nSegments = YDM.LYY.WWXT;
			for (int i = 0; i < nSegments; i++)
			{
				// Sample points run from 0 to JRV inclusive, so nSegments must be at least 2 or
				// the division is by zero.
				double tangent = MFW.JRV * i / (nSegments - 1);
				double relief = data.VUGT.HMAT(tangent);
				series.FGO(mirrorBase + tangent, relief);
			}
			if (YDM.LYY.LWXT)
			{
				// When LWXT is set the curve is shifted by GEGT so that its zero lines up with the
				// chart origin.
				series.YVDG(new UZP(0, -data.VUGT.GEGT));
				series.OPUG = 0;
			}
			chart.AddSeriesData(Name + " " + data.ETHT.ToString() + " Flank", series);

			// The dashed mean and def lines take the same shift as the series so that they stay
			// aligned with it.
			double mean = data.VUGT.XUAT + mirrorBase;
			double def = data.VUGT.AUAT + mirrorBase;
			chart.AddConstLine(CALLEMEXAxis.AxisMin, mean, colour, LinePattern.Dash);
			chart.AddConstLine(CALLEMEXAxis.AxisMin, def, colour, LinePattern.Dash, 2);
		}

		public void QEAT(Chart2dDefinition chart, JQM reference, TQM gear, CylindricalFlanks flank, System.Drawing.Color colour)
		{
			var flankData = TJAT(flank);
			var series = new CEN
			{
				TSDG = SCV.SU,
				JPUG = YDM.LYY.MWXT
			};
			var rangeS = MFW.HZFT;
			var rangeE = MFW.JBFT;
			var nSegments = YDM.LYY.WWXT;
			for (var i = 0; i < nSegments; i++)
			{
				// Face positions run from HZFT to JBFT inclusive and are drawn against the
				// diameter from PD.
				var face = rangeS + (rangeE - rangeS) * i / (nSegments - 1);
				var relief = flankData.OUGT.NQAT(face);
				series.FGO(relief, CGM.PD(MFW, face));
			}
			if (YDM.LYY.LWXT)
			{
				series.YVDG(new UZP(-flankData.OUGT.GEGT, 0));
				series.VPDG = 0;
			}
			string seriesName = Name + " " + flankData.ETHT.ToString() + " Flank";
			if (this == reference)
			{
				chart.AddSeriesData(seriesName, series);
			}
			else
			{
				chart.AddSeriesData(seriesName, series);
			}
			// The reference gear's lines go on the main Y axis and any other gear's on the second
			// Y axis.
			var linePositionT = reference == this ? CALLEMEXAxis.YAxis : CALLEMEXAxis.OtherYAxis;
			var mean = CGM.PD(MFW, flankData.OUGT.XUAT);
			var def = CGM.PD(MFW, flankData.OUGT.AUAT);
			chart.AddConstLine(linePositionT, mean, colour, LinePattern.Dash);
			chart.AddConstLine(linePositionT, def, colour, LinePattern.Dash, 1.5);
		}
		/// <summary>
		/// Gets the gear meshed with this one
		/// </summary>
		/// <param name="gear">The meshing gear.</param>
		MeshedMicroGeometryReportHelper CreateMeshedGear(TQM gear)
		{
			return new MeshedMicroGeometryReportHelper(this, gear);
		}
		/// <summary>
		/// Gets the right flank of this gear - for when both flanks are the same
		/// </summary>
		YJM GetRightFlankForBothFlanks()
		{
			return CreateMirroredLeftFlank();
		}

		sealed class MeshData
		{
			public List<List<QZP>> Positions;

			public List<List<double>> Micro;

			public VVP Range;

			internal void Draw()
			{
				// AD and PD bracket the drawing, and the blue colour at alpha 150 is set before LG
				// draws the mesh coloured by Range.
				QVM.AD();
				var c = Color.FromArgb(150, Color.Blue);
				QVM.OG(c, true);
				QVM.LG(Positions, Micro, Range);
				QVM.PD();
			}
	}
}
}
